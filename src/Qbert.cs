/// <summary>
/// Global flag marking that a level is being loaded.
/// </summary>
public class Qbert
{
    public static bool IsLoading { get; set; } = false;
}
