/*
 * Contract for widgets that expose their GameObject and take parameters from a signal.
 */
using UnityEngine;

public interface IWidget
{
    GameObject gameObject { get; }
    void SetParam(ParamsSignal paramsModal);
}
