using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills containers with the objects that Toolbox.GetBind hands out.
/// </summary>
public abstract class AbstractInstaller : MonoBehaviour
{
    public List<object> containers;

    public abstract void Init();

    public void AddBind<T>() where T : new()
    {
        containers.Add(new T());
    }
}
