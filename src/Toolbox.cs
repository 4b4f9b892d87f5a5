using System.Collections.Generic;
using System.Linq;
using MibeRix.Melravex.ManagerSystem;
using UnityEngine;

/// <summary>
/// The scene's registry: on Awake it registers and inits every manager of the scene, then runs its
/// installers, whose bindings GetBind hands out.
/// </summary>
public class Toolbox : MonoBehaviour
{
    public static Toolbox Instance;
    public List<ScriptableObject> scriptableObjects;
    private AbstractInstaller[] installers;

    private void Awake()
    {
        Instance = this;
        foreach (var manager in FindObjectsOfType<AbstractManager>())
        {
            ToolboxSDK.AddInstManager(manager);
        }
        installers = GetComponents<AbstractInstaller>();
        foreach (var installer in installers)
        {
            installer.Init();
        }
    }

    public static T GetManager<T>() where T : MonoBehaviour
    {
        return ToolboxSDK.GetManager<T>();
    }

    public T GetBind<T>()
    {
        return installers.SelectMany(x => x.containers).OfType<T>().FirstOrDefault();
    }

    public T GetSriptableObject<T>() where T : ScriptableObject
    {
        return scriptableObjects.OfType<T>().FirstOrDefault();
    }
}
