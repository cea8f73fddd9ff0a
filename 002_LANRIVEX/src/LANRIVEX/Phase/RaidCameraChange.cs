/*
 * Switches the stage to the current tier's camera group when the turn info flags a camera group
 * change, and finishes when the started coroutine calls back. Tiers whose tier_camera_id is in
 * directionParams get a full boss direction: end motion, wipe close, the boss model rebuilt with
 * the tier's sub id, a camera group load, spawn motion, wipe open, then the spawn camera and a
 * lead log. Other tiers only load the camera group and reapply the current camera. The coroutines
 * are started through dataloadManager's StartCoroutine, and LateUpdate does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase
{
	public class RaidCameraChange : PhaseBase
	{
		/// <summary>
		/// Per-camera-group direction settings; an endIdleMotionid of MOTION_MAX means the idle
		/// motion is left unchanged after the end motion.
		/// </summary>
		private class DirectionParam
		{
			public eUNITMOTION endMotionid;
			public eUNITMOTION endIdleMotionid;
			public int subid;
			public eUNITMOTION spawnMotionid;
			public uint leadlogid;

			public DirectionParam(eUNITMOTION end, eUNITMOTION endIdle, int sub, eUNITMOTION spawn, uint leadlog)
			{
				endMotionid = end;
				endIdleMotionid = endIdle;
				subid = sub;
				spawnMotionid = spawn;
				leadlogid = leadlog;
			}
		}

		private bool isFinished;

		/// <summary>
		/// For example, tier_camera_id 4243 plays UNIQUED, keeps the current idle, rebuilds the
		/// boss with sub id 2, spawns it with UNIQUEU and logs table string 458874.
		/// </summary>
		private Dictionary<ushort, DirectionParam> directionParams = new Dictionary<ushort, DirectionParam>
		{
			{ 4242, new DirectionParam(eUNITMOTION.UNIQUEA, eUNITMOTION.UNIQUEA, 1, eUNITMOTION.UNIQUEP, 458873) },
			{ 4243, new DirectionParam(eUNITMOTION.UNIQUED, eUNITMOTION.MOTION_MAX, 2, eUNITMOTION.UNIQUEU, 458874) },
			{ 4244, new DirectionParam(eUNITMOTION.UNIQUEU, eUNITMOTION.MOTION_MAX, 3, eUNITMOTION.UNIQUEE, 458875) },
		};

		public void Awake()
		{
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsCameraGroupChange)
			{
				isFinished = false;

				// カメラグループごとにボス演出を分ける.
				if (directionParams.ContainsKey(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tier_camera_id))
				{
					G.dataloadManager.StartCoroutine(DirectionAll(directionParams[G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tier_camera_id], () =>
						{
							isFinished = true;
						})
					);
				}
				else
				{
					G.dataloadManager.StartCoroutine(changeCamera(() =>
						{
							isFinished = true;
						}, true)
					);
				}
			}
			else
			{
				isFinished = true;
			}
		}

		/// <summary>
		/// Each step is yielded on in order, so the boss model is rebuilt while the wipe is closed,
		/// and the callback runs only after the final 1-second wait in WipeOpenAfter.
		/// </summary>
		private IEnumerator DirectionAll(DirectionParam parameter, Action action)
		{
			yield return G.dataloadManager.StartCoroutine(WipeCloseBefore(parameter));
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.BattleEvent_WipeClose(null));
			yield return G.dataloadManager.StartCoroutine(WipeCloseAfter(parameter));

			// Passes false because WipeOpenAfter sets the BOSS_SPAWN and DEFAULT cameras itself.
			yield return G.dataloadManager.StartCoroutine(changeCamera(null, false));

			yield return G.dataloadManager.StartCoroutine(WipeOpenBefore(parameter));
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.BattleEvent_WipeOpen(null));
			yield return G.dataloadManager.StartCoroutine(WipeOpenAfter(parameter));

			if(action != null)
			{
				action();
			}
		}

		private IEnumerator WipeCloseBefore(DirectionParam parameter)
		{
			// The time returned by CameraChange is waited out, so the end motion plays under the
			// BOSS_DIE camera before the wipe closes.
			float time = G.g_stageTask.CameraChange(eCAMERAINDEX.BOSS_DIE);
			G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].PlayMotion(parameter.endMotionid);

			if(parameter.endIdleMotionid != eUNITMOTION.MOTION_MAX)
			{
				G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].SetIdleMotion(parameter.endIdleMotionid);
			}
			
			yield return new WaitForSeconds(time);
		}

		private IEnumerator WipeCloseAfter(DirectionParam parameter)
		{
			G.g_stageTask.m_fieldModel.Delete();
			yield return new WaitForFixedUpdate();
			// ボスリソース呼び出し.
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.m_fieldModel.Create(G.g_stageTask.m_stage.boss_model_id, G.g_stageTask.m_objs[eGOBJID.BOSS].transform, parameter.subid));
		}

		private IEnumerator WipeOpenBefore(DirectionParam parameter)
		{
			G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].PlayMotion(parameter.spawnMotionid);
			// The idle motion comes from the tier table's idle_animation_id cast to eUNITMOTION.
			G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].SetIdleMotion((eUNITMOTION)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.idle_animation_id);
			yield return new WaitForFixedUpdate();
		}

		private IEnumerator WipeOpenAfter(DirectionParam parameter)
		{
			float time = G.g_stageTask.CameraChange(eCAMERAINDEX.BOSS_SPAWN);
			TriLogger.LogW("----anim:" + time);

			G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(global::LANRIVEX.Tables.String.ConvertString(parameter.leadlogid), null));

			yield return new WaitForSeconds(time);

			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);

			yield return new WaitForSeconds(1.0f);
		}

		private IEnumerator changeCamera(Action action, bool isCameraChange)
		{
			// ロードがいくつかありFPSが下がるのを緩和する為にyieldを挟んだりCoroutineにした.

			yield return null;

			G.g_stageTask.LoadCameraGroup(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tier_camera_id);

			yield return null;

			G.g_stageTask.LoadCameraAnimations(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tier_camera_id);

			yield return null;

			// 素材を変えて通常カメラにしたり戻したり.
			if (isCameraChange)
			{
				// Reapplies currentCameraIndex after the new camera group and animations are
				// loaded.
				G.g_stageTask.CameraChange(G.g_stageTask.currentCameraIndex);
			}

			if (action != null)
			{
				action();
			}
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			if(isFinished)
			{
				return true;
			}
		
			return false;
		}
	}
}
