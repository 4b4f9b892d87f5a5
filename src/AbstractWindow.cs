/*
 * Windows that WindowManager copies from prefabs: SetParams takes the opening signal, and Hide
 * destroys the copy.
 */
using UnityEngine;

public abstract class AbstractWindow : MonoBehaviour
{
    public abstract void SetParams(ParamsSignal siganl);

    public void Hide()
    {
        Destroy(gameObject);
    }
}
