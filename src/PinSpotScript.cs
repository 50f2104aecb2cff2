/*
 * Drops pin cubes from the game's pool two units above this spot, after checking that the space
 * there is clear of colliders.
 */
using UnityEngine;

public class PinSpotScript : MonoBehaviour {
    public int pinSpotNumber;

    Vector3 dropPosition = new Vector3(0.0f, 2.0f, 0.0f);

    void Start () {

	}

	void Update () {

	}

    public bool IsSpawnClear()
    {
        Vector3 boxPosition = transform.position + dropPosition;
        // CheckBox takes half extents, so at prefab scale 1 the tested box is 2.5 units wide on
        // each axis.
        Vector3 boxHalfScale = GameSceneScript.instance.pinCubePool.objectPrefab.transform.localScale * 1.25f;
        return Physics.CheckBox(boxPosition, boxHalfScale) == false;
    }

    public void DropCube()
    {
        ObjectPoolScript pinCubePool = GameSceneScript.instance.pinCubePool;

        GameObject pinCubeGo = pinCubePool.GetFreeObject(true);
        if ( pinCubeGo == null )
        {
            return;
        }

        PinCubeScript pin = pinCubeGo.GetComponent<PinCubeScript>();
        pin.Reset(pinCubePool, transform.position + dropPosition);
    }
}
