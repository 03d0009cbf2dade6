/// <summary>
/// The project's holder of its three service clients: the cross-promotion client, mail and social
/// posting. Made on first use and kept for the whole run.
/// </summary>
public class UtilityContainer
{
    private static UtilityContainer _instance;

    public static UtilityContainer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UtilityContainer();
            }
            return _instance;
        }
    }

    public BunnyManager.BunnyManagerWrapper BunnyManager { get; private set; }

    public MailManager MailManager { get; private set; }

    public SocialManager SocialManager { get; private set; }

    private UtilityContainer()
    {
        BunnyManager = new global::BunnyManager.BunnyManagerWrapper();
        MailManager = new MailManager();
        SocialManager = new SocialManager();
    }
}
