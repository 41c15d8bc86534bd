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

        tf.gameObject.name = prefName;
        //sprite color
        SpriteRenderer _l = tf.GetComponent<SpriteRenderer>();
        if (_l) _l.color = SpriteColor();
    }

    public Vector3 Position()
    {
        Vector3 outV = new Vector3(posX, posY, posZ);
        return outV;
    }

    public Vector3 Scale()
    {
        Vector3 outV = new Vector3(scX, scY, scZ);
        return outV;
    }

    public Quaternion Rotation()
    {
        Quaternion outV = new Quaternion(rotX, rotY, rotZ, rotW);
        return outV;
    }

    public Color SpriteColor()
    {
        Color _c = new Color(colorR, colorG, colorB, colorA);
        return _c;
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

    public string[] GetHeaders(params GameSceneObject[] objects)
    {
        List<string> _r = new List<string>();
        foreach (var obj in objects)
        {
            _r.Add(obj.prefName);
        }
        return _r.ToArray();
    }
}
