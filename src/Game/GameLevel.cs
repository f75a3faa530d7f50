// Level prefab parts: the level root with its map area, and its player.
using UnityEngine;

public class GameLevel : MonoBehaviour
{
    public Rect Rect;
}

public class PlayerCube : MonoBehaviour
{
    private Vector3 startPosition;

    void Awake()
    {
        startPosition = transform.localPosition;
    }

    public void Restart()
    {
        transform.localPosition = startPosition;
    }

    public Vector3 GetPlayerCameraPos()
    {
        return transform.position - Camera.main.transform.forward * GameConst.CamDis;
    }
}
