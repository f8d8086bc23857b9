using UnityEngine;

/// <summary>
/// A GUI window that draws its Function while open, placed on the screen by Horizontal and Vertical.
/// </summary>
public class MuseWindow
{
	public enum Position
	{
		Start,
		Center,
		End
	}
	
	/// <summary>
	/// The GUI depth the window draws at: lower values draw on top.
	/// </summary>
	public enum Depth
	{
		Front = -1,
		Normal = 0,
		Back = 1
	}
	
	private static int nextId = 0;
	
	private int id = nextId++;
	private string title;
	private bool isOpen = true;
	
	public Rect windowRect;
	public Position Horizontal = Position.Start;
	public Position Vertical = Position.Start;
	public Depth layering = Depth.Normal;
	public GUI.WindowFunction Function;
	
	public MuseWindow (Rect rect, string title)
	{
		windowRect = rect;
		this.title = title;
	}
	
	public bool IsOpen
	{
		get { return isOpen; }
	}
	
	public void Open ()
	{
		isOpen = true;
	}
	
	public void Close ()
	{
		isOpen = false;
	}
	
	public void Draw ()
	{
		if (!isOpen)
			return;
		
		windowRect.x = Place(Horizontal, windowRect.x, windowRect.width, Screen.width);
		windowRect.y = Place(Vertical, windowRect.y, windowRect.height, Screen.height);
		GUI.depth = (int) layering;
		windowRect = GUI.Window(id, windowRect, Function, title);
	}
	
	private static float Place (Position position, float current, float size, float screen)
	{
		if (position == Position.Center)
			return (screen - size) / 2f;
		if (position == Position.End)
			return screen - size;
		return current;
	}
}
