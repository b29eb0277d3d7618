using Belmera.Utils.Singleton;

// The dark cover behind the briefing and the dialogs: hidden until one shows it.
public class BlackRect : SceneSingleton<BlackRect>
{
    protected override void Init()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
