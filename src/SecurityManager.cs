/*
 * If appIdentifier is not empty and differs from Application.identifier, destroys
 * scriptsGameObject and quits; an empty appIdentifier skips the check.
 */
using UnityEngine;

public class SecurityManager : MonoBehaviour
{
    public GameObject scriptsGameObject;
    public string appIdentifier;
    void Start()
    {
        if (appIdentifier != string.Empty && appIdentifier != Application.identifier)
        {
            Destroy(scriptsGameObject);
            Application.Quit();
        }
    }
}
