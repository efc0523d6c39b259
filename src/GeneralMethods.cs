/*
 * Helpers shared by many scripts: copying a transform's world position and rotation onto an
 * object, and making empty root objects that group spawned ones.
 */
using UnityEngine;

public static class GeneralMethods
{
    public static void SetTransform(GameObject gameObject, Transform target)
    {
        gameObject.transform.SetPositionAndRotation(target.position, target.rotation);
    }

    public static GameObject CreateEmptyObject(string name)
    {
        return new GameObject(name);
    }

    public static GameObject CreateEmptyObject(string name, Vector3 position, Quaternion rotation)
    {
        GameObject emptyObject = new GameObject(name);
        emptyObject.transform.SetPositionAndRotation(position, rotation);
        return emptyObject;
    }
}
