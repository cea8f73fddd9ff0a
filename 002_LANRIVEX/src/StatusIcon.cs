/// <summary>
/// One buff or debuff icon of a status gauge: the effect's sprite and the sprite of its remaining turns.
/// </summary>
public class StatusIcon
{
    public UISprite m_icon;
    public UISprite m_turn;
}
