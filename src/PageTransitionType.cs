/// <summary>
/// How Main.GoToPage brings in a new page.
/// </summary>
public enum PageTransitionType
{
    Immediate,
    SlideX
}
