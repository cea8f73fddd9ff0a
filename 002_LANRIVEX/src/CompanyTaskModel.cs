/*
 * Names the company screen's four tab states, each the key of one controller in CompanyTaskView.
 */
using UnityEngine;
using LANRIVEX.Api;

//Model
public class CompanyTaskModel
{
	public enum UIStateType
	{
		Friend,
		Guild,
		TeamHistory,
		BlockList,
	}
}
