/*
 * Holds two labels and writes a current text and a difference text into them on each UpdateUI
 * call.
 */
using UnityEngine;

public class DefaultAndDiffView {
	public UILabel Current;
	public UILabel Diff;

	public DefaultAndDiffView(UILabel current, UILabel diff) {
		Current = current;
		Diff = diff;
	}

	public void UpdateUI(string current, string diff) {
		Current.text = current;
		Diff.text = diff;
	}
}
