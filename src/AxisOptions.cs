/// <summary>
/// A three-way axis choice: both axes, horizontal only, or vertical only.
/// </summary>
public enum AxisOptions
{
    Both,
    Horizontal,
    Vertical
}
