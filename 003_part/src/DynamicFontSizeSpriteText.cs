/// <summary>
/// A SpriteText for names that may run long (avatar and item names).
/// </summary>
public class DynamicFontSizeSpriteText : SpriteText
{
}
