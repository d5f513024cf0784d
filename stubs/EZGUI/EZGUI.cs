// Stand-in for the EZ GUI plug-in: SpriteText prints its text when it changes ("[text] ..."), UIPanelManager
// shows one child panel at a time ("[panel] <manager>: <panel>"), UIScrollList holds its item objects,
// UITextField holds its text and calls its commit delegate; the other controls keep the fields the scripts set.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IKeyFocusable { }

[Serializable]
public class EZCameraSettings { }

public class UIManager : MonoBehaviour
{
	public Camera rayCamera;
	public EZCameraSettings[] uiCameras;
}

public class SpriteText : MonoBehaviour
{
	string text;
	public string Text
	{
		get => text;
		set { if (value != text) Engine.Print("text", (value ?? "").Replace("\r", "").Replace("\n", " / ")); text = value; }
	}
}

public class UIPanelManager : MonoBehaviour
{
	public GameObject CurrentPanel { get; private set; }

	public void BringIn(string panelName)
	{
		Transform panel = transform.Find(panelName);
		if (panel == null) { Debug.LogError("UIPanelManager " + name + ": no panel \"" + panelName + "\""); return; }
		if (CurrentPanel != null && CurrentPanel != panel.gameObject) CurrentPanel.SetActive(false);
		CurrentPanel = panel.gameObject;
		CurrentPanel.SetActive(true);
		Engine.Print("panel", name + ": " + panelName);
	}
	public void BringInImmediate(string panelName) => BringIn(panelName);

	public void Dismiss()
	{
		if (CurrentPanel == null) return;
		Engine.Print("panel", name + ": dismiss " + CurrentPanel.name);
		CurrentPanel.SetActive(false);
		CurrentPanel = null;
	}
	public void DismissImmediate() => Dismiss();
}

// Items are the row objects, children of the list, in order; the list's position 0..1 runs from the first
// to the last. The snapped item is the one ScrollToItem last scrolled to, from the end of that scroll;
// ScrollListTo moves the list without snapping.
public class UIScrollList : MonoBehaviour
{
	readonly List<GameObject> items = new List<GameObject>();
	float position, target, speed;
	GameObject snapping;

	public GameObject SnappedItem { get; private set; }

	public void AddItem(UIListItemContainer item) => AddItem(item.gameObject);
	public void AddItem(GameObject item) { item.transform.parent = transform; items.Add(item); }

	public GameObject CreateItem(GameObject prefab)
	{
		GameObject item = (GameObject)Instantiate(prefab);
		AddItem(item);
		return item;
	}

	public void ClearList(bool destroyItems)
	{
		if (destroyItems) items.ForEach(i => Destroy(i));
		items.Clear();
		position = target = 0;
		SnappedItem = snapping = null;
	}

	public void ScrollListTo(float pos) { position = target = Mathf.Clamp01(pos); snapping = null; }

	public void ScrollToItem(int index, float scrollTime)
	{
		target = items.Count < 2 ? 0 : Mathf.Clamp01((float)index / (items.Count - 1));
		speed = scrollTime <= 0 ? float.MaxValue : Math.Abs(target - position) / scrollTime;
		snapping = items[index];
		if (scrollTime <= 0) position = target;
		Settle();
	}

	void Update()
	{
		if (position != target) position = Math.Abs(target - position) <= speed * Time.unscaledDeltaTime ? target : position + Math.Sign(target - position) * speed * Time.unscaledDeltaTime;
		Settle();
	}

	// A scroll to an item snaps that item once it ends.
	void Settle()
	{
		if (position == target && snapping != null) { SnappedItem = snapping; snapping = null; }
	}

	public void UpdateCamera() { }
}

public class UIListItem : MonoBehaviour
{
	public string methodToInvoke;
	public float width;
	public void CalcSize() { }
}

public class UIListItemContainer : MonoBehaviour
{
	public void FindOuterEdges() { }
}

public class UIProgressBar : MonoBehaviour { }

public class UIBtnChangePanel : MonoBehaviour
{
	public Color color = Color.white;
}

public class UIStateToggleBtn : MonoBehaviour
{
	string state;
	public void SetToggleState(string stateName)
	{
		if (stateName != state) Engine.Print("toggle", name + ": " + stateName);
		state = stateName;
	}
}

// The host types into the field and commits it with Commit(text), as the player's keyboard would.
public class UITextField : MonoBehaviour, IKeyFocusable
{
	string content = "";
	Action<IKeyFocusable> commit;

	public string Text
	{
		get => content;
		set { if (value != content) Engine.Print("input", name + ": " + value); content = value ?? ""; }
	}
	public string text => Text;

	public void SetCommitDelegate(Action<IKeyFocusable> del) => commit = del;
	public void SetInputText(string inputText, ref int insertionPoint) { Text = inputText; insertionPoint = Text.Length; }
	public void Commit(string typed) { if (typed != null) Text = typed; commit?.Invoke(this); }
}
