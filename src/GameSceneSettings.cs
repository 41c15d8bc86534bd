/*
 * Serializable level layout. GameSceneObject flattens one placed object into float fields and
 * SetObjectSettings applies them to a transform as local position, scale and rotation, renames the
 * object, and tints its sprite only when a SpriteRenderer is attached. GameSceneSettings holds a
 * level's ids, time, mode, camera values and image ids, plus five arrays of such objects, one per
 * layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameSceneObject
{
    public string prefName;
    public float posX;
    public float posY;
    public float posZ;
    public float rotX;
    public float rotY;
    public float rotZ;
    public float rotW;
    public float scX;
    public float scY;
    public float scZ;
    public float colorR;
    public float colorG;
    public float colorB;
    public float colorA;

    public void SetObjectSettings(Transform tf)
    {
        tf.localPosition = Position();
        tf.localScale = Scale();
        tf.localRotation = Rotation();

        // The object takes the stored prefName as its name.
        tf.gameObject.name = prefName;
        //sprite color
        SpriteRenderer spriteRenderer = tf.GetComponent<SpriteRenderer>();
        if (spriteRenderer) spriteRenderer.color = SpriteColor();
    }

    public Vector3 Position()
    {
        return new Vector3(posX, posY, posZ);
    }

    public Vector3 Scale()
    {
        return new Vector3(scX, scY, scZ);
    }

    public Quaternion Rotation()
    {
        // The four stored components are used as they are, without normalising, so they must
        // already form a unit rotation.
        return new Quaternion(rotX, rotY, rotZ, rotW);
    }

    public Color SpriteColor()
    {
        return new Color(colorR, colorG, colorB, colorA);
    }
}

[Serializable]
public class GameSceneSettings
{
    public int storyId;
    public int levelId;
    public float gameTime;
    public int gameMode;
    public float cameraOrthoSize;
    public float cameraMinOrthoSize;
    public float cameraMaxOrthoSize;
    public bool cameraZoomType;
    public float cameraZoomTime;

    public string levelImageId;
    public string levelEndImageId;

    public GameSceneObject[] layerBackground;
    public GameSceneObject[] layerShadow;
    public GameSceneObject[] layerObstacles;
    public GameSceneObject[] layerBugs;
    public GameSceneObject[] layerSpawners;

    /// <summary>
    /// Collects each given object's prefName in argument order; params lets a whole layer array be
    /// passed directly, and no arguments give an empty array.
    /// </summary>
    public string[] GetHeaders(params GameSceneObject[] objects)
    {
        List<string> headers = new List<string>();
        foreach (var obj in objects)
        {
            headers.Add(obj.prefName);
        }
        return headers.ToArray();
    }
}
