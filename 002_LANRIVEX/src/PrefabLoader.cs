/*
 * Loads camera, lane and interval setup prefabs for stage and arena battles, building each
 * resource path from a group id. The Attach methods copy every animation clip from a loaded
 * camera-group prefab onto a given camera without instantiating that prefab. The load methods
 * first destroy any existing scene object with the same component type. They then instantiate the
 * new prefab through instantiateOnCameraGroup, which parents it under the stage task's camera
 * object when one exists, and return the prefab's component.
 */
using UnityEngine;
using System;


using LANRIVEX;
using RenderTexture = UnityEngine.RenderTexture;
using Debug = UnityEngine.Debug;
using Animation = UnityEngine.Animation;
using Screen = UnityEngine.Screen;
using AnimationState = UnityEngine.AnimationState;

using LANRIVEX.Controller;
using LANRIVEX.Phase;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;

public class PrefabLoader
{
    public PrefabLoader() { }

    /// <summary>
    /// Returns the same camera it was given, with clips added; if the resource fails to load, the
    /// camera is returned untouched.
    /// </summary>
    public static GameObject ArenaCameraAnimationAttach(UInt16 cameraGroupId, GameObject camera)
    {
        string resourceName = "Cameras/Arena/1_CameraGroups/acg_" + NyIDParser.CameraGroupIdString(cameraGroupId);
        GameObject cameraGroupObj = G.dataloadManager.LoadAsGameObject(resourceName);

        TriLogger.Log("load animation:" + resourceName);

        if (null == cameraGroupObj)
        {
            TriLogger.Log("load error:" + resourceName);
            return camera;
        }

        Animation sharAnime = cameraGroupObj.GetComponent<Animation>();
        // Enumerating an Animation yields its AnimationStates; each clip is added to the camera
        // under the state's name so it can be played by that name.
        foreach (AnimationState state in sharAnime)
        {
            TriLogger.Log("add animation:" + state.name);
            camera.GetComponent<Animation>().AddClip(state.clip, state.name);
        }

        return camera;
    }

    /// <summary>
    /// Same as ArenaCameraAnimationAttach but reads from the stage camera-group path, cg_ instead
    /// of acg_.
    /// </summary>
    public static GameObject CameraAnimationAttach(UInt16 cameraGroupId, GameObject camera)
    {
        string resourceName = "Cameras/Stage/1_CameraGroups/cg_" + NyIDParser.CameraGroupIdString(cameraGroupId);
        GameObject cameraGroupObj = G.dataloadManager.LoadAsGameObject(resourceName);

        TriLogger.Log("load animation:" + resourceName);

        if (null == cameraGroupObj)
        {
            TriLogger.Log("load error:" + resourceName);
            return camera;
        }

        Animation sharAnime = cameraGroupObj.GetComponent<Animation>();
        foreach (AnimationState state in sharAnime)
        {
            TriLogger.Log("add animation:" + state.name);
            camera.GetComponent<Animation>().AddClip(state.clip, state.name);
        }

        return camera;
    }



    // リソース名で指定されたカメラ調整情報のプレハブを生成し、
    // カメラオブジェクトがあればその子にする
    private static GameObject instantiateOnCameraGroup(string resourceName)
    {
        GameObject cameraGroupObj = UnityEngine.Object.Instantiate(
            G.dataloadManager.LoadAsGameObject(resourceName)
            ) as GameObject;

        // Parenting is skipped when there is no stage task, no camera entry in m_objs or a null
        // camera entry; the new instance is still returned.
        if(G.g_stageTask == null) return cameraGroupObj;    //ステージがない場合は、生成したオブジェクトをそのまま返す
        if(!G.g_stageTask.m_objs.ContainsKey(LANRIVEX.Task.eGOBJID.ID_CAMERA)) return cameraGroupObj;
		if(G.g_stageTask.m_objs[LANRIVEX.Task.eGOBJID.ID_CAMERA] == null)	return cameraGroupObj;

        cameraGroupObj.transform.parent = G.g_stageTask.m_objs[LANRIVEX.Task.eGOBJID.ID_CAMERA].transform;
        return cameraGroupObj;
    }

    public static Art_CameraInfoStages loadCameraGroup(UInt16 cameraGroupId)
    {
        string resourceName = "Cameras/Stage/1_CameraGroups/cg_" + NyIDParser.CameraGroupIdString(cameraGroupId);
        Art_CameraInfoStages camera = GameObject.FindObjectOfType<Art_CameraInfoStages>();
        if (camera != null)
        {
            // Unity defers Destroy to the end of the frame, so the old group coexists with the new
            // one until then.
            GameObject.Destroy(camera.gameObject);
        }

        GameObject cameraGroupObj;

        // Only an exception triggers the fallback; a prefab that loads without
        // Art_CameraInfoStages makes GetComponent return null, and that null is returned.
        try
        {
            cameraGroupObj = instantiateOnCameraGroup(resourceName);
            Art_CameraInfoStages cameraGroup = cameraGroupObj.GetComponent<Art_CameraInfoStages>();
            return cameraGroup;
        }
        catch (Exception e)
        {
            TriLogger.LogError("Load Camera Group 'cg_" + NyIDParser.CameraGroupIdString(cameraGroupId) + "' Failed. Exception:" + e);
        }


        // The default group is instantiated outside the try, so a failure here reaches the caller.
        resourceName = "Cameras/Stage/1_CameraGroups/cg_00_002_00";
        GameObject cameraGroupObjDefault = instantiateOnCameraGroup(resourceName);
        Art_CameraInfoStages cameraGroupDefault = cameraGroupObjDefault.GetComponent<Art_CameraInfoStages>();
        return cameraGroupDefault;
    }

    public static Art_LanePosInfoStages loadLaneGroup(int laneGroupId)
    {
        Art_LanePosInfoStages laneGroup = GameObject.FindObjectOfType<Art_LanePosInfoStages>();
        if (laneGroup != null)
        {
            GameObject.Destroy(laneGroup.gameObject);
        }

        // {0:000} pads the id to three digits: 7 gives lg_007, while 1234 stays lg_1234.
        string resourceName = string.Format("Cameras/Stage/2_LaneGroups/lg_{0:000}", laneGroupId);
        GameObject laneGroupObj = instantiateOnCameraGroup(resourceName);
        Art_LanePosInfoStages laneGroupComponent = laneGroupObj.GetComponent<Art_LanePosInfoStages>();
        return laneGroupComponent;
    }

    public static Art_CharacterIntervalInfoStages loadIntervalGroup(int intervalGroupId)
    {
        Art_CharacterIntervalInfoStages intervalGroup = GameObject.FindObjectOfType<Art_CharacterIntervalInfoStages>();
        if (intervalGroup != null)
        {
            GameObject.Destroy(intervalGroup.gameObject);
        }

        string resourceName = string.Format("Cameras/Stage/3_IntervalGroups/ig_{0:000}", intervalGroupId);
        GameObject intervalGroupObj = instantiateOnCameraGroup(resourceName);
        Art_CharacterIntervalInfoStages intervalGroupComponent = intervalGroupObj.GetComponent<Art_CharacterIntervalInfoStages>();
        return intervalGroupComponent;
    }

    /// <summary>
    /// Arena variant of loadCameraGroup with no try or fallback, so a load failure is not caught
    /// here.
    /// </summary>
    public static Art_CameraInfoStages loadArenaCameraGroup(UInt16 cameraGroupId)
    {
        string resourceName = "Cameras/Arena/1_CameraGroups/acg_" + NyIDParser.CameraGroupIdString(cameraGroupId);
        Art_CameraInfoStages camera = GameObject.FindObjectOfType<Art_CameraInfoStages>();
        if (camera != null)
        {
            GameObject.Destroy(camera.gameObject);
        }

        GameObject cameraGroupObj;
        cameraGroupObj = instantiateOnCameraGroup(resourceName);
        Art_CameraInfoStages cameraGroup = cameraGroupObj.GetComponent<Art_CameraInfoStages>();
        return cameraGroup;
    }

    public static Art_CharacterArenaIntervalInfoStages loadArenaIntervalGroup(int intervalGroupId)
    {
        Art_CharacterArenaIntervalInfoStages intervalGroup = GameObject.FindObjectOfType<Art_CharacterArenaIntervalInfoStages>();
        if (intervalGroup != null)
        {
            GameObject.Destroy(intervalGroup.gameObject);
        }

        // Uses the same zero padding as the stage groups, for example id 12 gives aig_012.
        string resourceName = string.Format("Cameras/Arena/3_IntervalGroups/aig_{0:000}", intervalGroupId);
        GameObject intervalGroupObj = instantiateOnCameraGroup(resourceName);
        Art_CharacterArenaIntervalInfoStages intervalGroupComponent = intervalGroupObj.GetComponent<Art_CharacterArenaIntervalInfoStages>();
        return intervalGroupComponent;
    }

}
