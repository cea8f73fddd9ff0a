/// <summary>
/// Adds name search to the search banner list. It binds the search button and the input, and puts a
/// preset string in the input's label. On every input change it strips \n and \r from the value and
/// copies the value to the label, so "a\nb" becomes "ab". The search button is not subscribed here.
/// </summary>
public class SearchNameTabViewComponent : SearchFriendBannerListComponent
{
    public UIButton SearchButton;
    public UIInput SearchNameInput;

    protected override void SetupByGameObjectData( GameObjectData obj )
    {
        base.SetupByGameObjectData( obj );

        switch( obj.name )
        {
            case "text0": 
                break;
            case "button0":
                SearchButton = obj.GetComponent<UIButton>();
                break;
            case "button1":
                SearchNameInput = obj.GetComponent<UIInput>();
                SearchNameInput.label.text = G.stringsParamHolder.Param<string>(66248,1);

                EventDelegate.Add(SearchNameInput.onChange, OnChange);
                break;
        }
    }

    private void OnChange()
    {
        SearchNameInput.value = SearchNameInput.value.Replace("\n", string.Empty).Replace("\r", string.Empty);
        SearchNameInput.label.text = SearchNameInput.value;
    }
}
