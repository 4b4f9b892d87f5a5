/// <summary>
/// A manager whose OnInit is empty, so registering it through Toolbox sets nothing up.
/// </summary>
public class TimerManager : AbstractManager
{
    public override void OnInit()
    {

    }
}
