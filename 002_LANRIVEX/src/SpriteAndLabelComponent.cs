/*
 * Wraps an optional sprite and a label, looked up by child name, and shows or hides them together.
 * SetText hides everything when the text is null or empty.
 */
using System;
using UnityEngine;

public class SpriteAndLabelComponent : MonoBehaviour
{
    public UISprite sprite;
    public UILabel label;

    public void Setup(string spriteName, string labelName)
    {
        Art_GameObjectList ol = gameObject.GetComponent<Art_GameObjectList>();
        // A null or empty name leaves that field as it was.
        if (!String.IsNullOrEmpty(spriteName))
            sprite = ol.FindByName(spriteName).GetComponent<UISprite>();
        if (!String.IsNullOrEmpty(labelName))
            label = ol.FindByName(labelName).GetComponent<UILabel>();
    }

    public void SetActiveAll(bool isActive)
    {
        gameObject.SetActive(isActive);

        if (sprite != null)
            sprite.gameObject.SetActive(isActive);

        label.gameObject.SetActive(isActive);
    }

    public void SetText(string text)
    {
        SetActiveAll(!String.IsNullOrEmpty(text));

        label.text = text;
    }
}
