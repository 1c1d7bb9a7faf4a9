/// <summary>
/// Plain data holder with two public string fields and an empty constructor.
/// </summary>
public class ThemeBean
{

    public ThemeBean()
    {
    }

    public string pkgname;//包名
    public string downurl;//下载链接
}
