/// <summary>
/// Plain record of a named event with its screen, count, time, level and value.
/// </summary>
public class SSEvent
{
    public string EventName;
    public string ScreenName;
    public int TriggerCount;
    public float ApplicationTimeFromStartUp;
    public int AvatarLevel;
    public string Value;
}
