/// <summary>
/// An ad callback with no arguments.
/// </summary>
public delegate void AdAction();
