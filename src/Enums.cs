/// <summary>
/// Grid move directions and the colors a step side can show.
/// </summary>
public enum Direction { North, South, East, West}

public enum SideColor { White, Black, Red, Orange, Yellow, Green, Blue, Violet }
