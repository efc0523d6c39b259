using UnityEngine;

public class ObjectFollower : MonoBehaviour
{

    public GameObject objectToFollow;

    void LateUpdate()
    {
        if (objectToFollow.activeSelf)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            transform.position = new Vector3(objectToFollow.transform.position.x, 0.01f, objectToFollow.transform.position.z);
        }
        else
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
