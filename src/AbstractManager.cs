/// <summary>
/// A scene manager: the same Init guard and OnInit as the SDK managers, registered by Toolbox.
/// </summary>
public abstract class AbstractManager : MibeRix.Melravex.ManagerSystem.AbstractManagerSDK
{
}
