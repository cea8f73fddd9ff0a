/*
 * Fills the login bonus modal with its title and day icons, then hides the OK button.
 */
using UnityEngine;
using LANRIVEX;

public class LoginBonusNormalComponent : LoginBonusBaseComponent {

	public override void Setup(LANRIVEX.Api.LoginBonusReceipt receipt){
		SetTitle(receipt.LoginBonusSchedule.Title);
		SetupItems(receipt);
		DisableButton(false);
	}
}
