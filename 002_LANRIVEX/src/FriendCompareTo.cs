/*
 * Compares two Friend records by a chosen field, placing larger values first unless isDescending
 * is false.
 */
using UnityEngine;
using System;
using LANRIVEX.Api;


public static class FriendCompareTo {
	public enum eFriendCompareType {
		TotalPower,
		Level,
		ArenaRank,
		LoginAt
	}
	
	public static int CompareTo( this Friend current, Friend b, eFriendCompareType type, bool isDescending = true ){
		var result = 0;
		var a = current ;

		// Swapping the operands reverses every case below, turning the default larger-first order
		// into ascending order.
		if ( !isDescending ) {
			var temp = a;
			a = b;
			b = temp;
		}
		
		switch ( type ) {
		case eFriendCompareType.TotalPower:
			result = b.TotalPower.CompareTo( a.TotalPower );
			break;
			
		case eFriendCompareType.Level:
			result = b.Level.CompareTo( a.Level );
			break;
			
		case eFriendCompareType.ArenaRank:
			result = b.ArenaRank.CompareTo( a.ArenaRank );
			break;
			
		case eFriendCompareType.LoginAt:
			result = b.LatestLoggedInAt.CompareTo( a.LatestLoggedInAt );
			break;
		}
		
		// A type with no case leaves the result at 0.
		return result;
	}
}
