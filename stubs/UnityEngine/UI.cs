// Stand-in for Unity's UI: a Text's text, and a Button.
namespace UnityEngine.UI;

public class Text : Component { public string text; }
/// <summary>
/// Unlike Unity's Button, this one has no onClick event.
/// </summary>
public class Button : Component { }
