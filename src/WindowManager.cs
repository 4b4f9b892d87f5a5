using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Opens window prefabs by name under its own transform: a screen replaces the open screen, a window
/// opens on top.
/// </summary>
public class WindowManager : AbstractManager
{
    public List<AbstractWindow> windows;
    private AbstractWindow currentScreen;

    public override void OnInit()
    {

    }

    public AbstractWindow CreateScreen(string name, ParamsSignal signal)
    {
        if (currentScreen != null)
        {
            currentScreen.Hide();
        }
        currentScreen = CreateWindow(name, signal);
        return currentScreen;
    }

    public AbstractWindow CreateWindow(string name, ParamsSignal signal)
    {
        var prefab = windows.FirstOrDefault(x => x.name == name);
        if (prefab == null)
        {
            Debug.LogError("No window " + name);
            return null;
        }
        var window = Instantiate(prefab, transform);
        window.SetParams(signal);
        return window;
    }
}
