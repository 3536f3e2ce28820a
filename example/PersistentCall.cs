// A button's On Click call as the Unity inspector saves it in a scene or prefab: target object, method name and a
// constant argument. Its fields are serialized, so Instantiate copies it pointing at the clone's own target, and the
// clone's button gets the call too (the engine stand-in's UnityEvent keeps runtime listeners only).
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PersistentCall : MonoBehaviour
{
    public Object target;
    public string method;
    public string argument;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Run);
    }

    void Run()
    {
        Commands.Invoke(target, method, argument == null ? new string[0] : new[] { argument });
    }
}
