/*
 * Moves floating objects and up to two backgrounds from their starting local positions according
 * to device gyro rotation, for a parallax effect. OnLoad records each object's start into
 * objectPositions, index for index with floatingObjects, and enables the gyroscope. Update
 * accumulates rotation into moveX and moveY, clamps both to [-1, 1], and sets every object from
 * its start plus a derived offset. AddGameObject and RemoveGameObject keep the two lists aligned.
 */
using System.Collections.Generic;

using UnityEngine;

public class MotionEffect : MonoBehaviour
{
    public GameObject backgroundObject;
    public GameObject backgroundObject2;
    public bool calculateZDepth;
    /// <summary>
    /// Scales the offset; the full tilt range moves an object by half this value each way.
    /// </summary>
    public float level = 20;

    private float moveX;
    private float moveY;

    public List<GameObject> floatingObjects;
    /// <summary>
    /// Null entries still get Vector3.zero, so each index matches the same index in
    /// floatingObjects.
    /// </summary>
    private List<Vector3> objectPositions;
    private Vector3 backgroundPosition;
    private Vector3 backgroundPosition2;

    void OnLoad()
    {
        objectPositions = new List<Vector3>();

        if (floatingObjects != null)
        {
            foreach (GameObject gameObject in floatingObjects)
            {
                if (gameObject == null)
                {
                    objectPositions.Add(Vector3.zero);
                    continue;
                }
                objectPositions.Add(gameObject.transform.localPosition);
            }
        }

        if (backgroundObject != null)
        {
            backgroundPosition = backgroundObject.transform.localPosition;
        }

        if (backgroundObject2 != null)
        {
            backgroundPosition2 = backgroundObject2.transform.localPosition;
        }

        Input.gyro.enabled = true;
    }

    void Update()
    {
        // Each frame adds a twentieth of the unbiased rotation rate. Rotation about y drives
        // horizontal movement, and rotation about x drives vertical movement with its sign
        // flipped.
        moveX += Input.gyro.rotationRateUnbiased.y / 20;
        moveY -= Input.gyro.rotationRateUnbiased.x / 20;

        if (moveX > 1)
        { 
            moveX =1;
        }
        else if (moveX < -1)
        {
            moveX = -1;
        }

        if (moveY > 1)
        {
            moveY = 1;
        }
        else if (moveY < -1)
        {
            moveY = -1;
        }


        // With level 20 and moveX at its limit 1, the x offset is 1 * 20 * 0.5 = 10, so objects
        // stay within ±10 of their start.
        Vector3 offset = new Vector3(moveX * level, moveY * level, 0f) * 0.5f;
        if (floatingObjects != null)
        {
            for (int i = 0; i < floatingObjects.Count; i++)
            {
                if (floatingObjects[i] == null)
                {
                    continue;
                }

                if (calculateZDepth)
                {
					// The offset is scaled by world z / 150 and subtracted. An object at z 150
					// moves the full offset against the tilt, one at z 75 moves half, and one at
					// negative z moves with it.
					floatingObjects [i].transform.localPosition = objectPositions [i] - offset * floatingObjects [i].transform.position.z / 150;

                }
                else
                {
                    floatingObjects[i].transform.localPosition = objectPositions[i] + offset;
                }
            }
        }

        if (backgroundObject != null)
        {
            // The first background moves twice the offset against the tilt, and the second moves
            // once, which gives layered depth.
            backgroundObject.transform.localPosition = backgroundPosition - offset * 2;
        }

        if (backgroundObject2 != null)
        {
            backgroundObject2.transform.localPosition = backgroundPosition2 - offset;
        }
    }

    public void AddGameObject(GameObject gameObject)
    {
        floatingObjects.Add(gameObject);
        // Appending the position in the same call keeps the index pairing between the two lists.
        objectPositions.Add(gameObject.transform.localPosition);
    }

    public void RemoveGameObject(GameObject gameObject, bool backToOrignalPosition = false)
    {
        // index tracks the matching position. The loop breaks right after the removal, so the
        // changed list is not enumerated further, and only the first occurrence is removed.
        int index = 0;

        foreach (GameObject item in floatingObjects)
        {
            if (item == gameObject)
            {
                floatingObjects.Remove(gameObject);
                if (backToOrignalPosition)
                {
                    gameObject.transform.localPosition = objectPositions[index];
                }
                objectPositions.RemoveAt(index);
                break;
            }

            index++;
        }
    }
}
