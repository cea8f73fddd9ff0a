/*
 * Adds friend-code search controls to the search banner list: the user's own friend code, a
 * message shown over the input, copy and search buttons, and a single-line input. Named children
 * are bound in SetupByGameObjectData. Awake then fills in the code and starts a per-frame check
 * that hides the message once the field is focused or holds text. The public buttons are not
 * subscribed in this class.
 */
using UniRx;

public class SearchFriendCodeTabViewComponent : SearchFriendBannerListComponent
{
    public UIButton SearchButton;
    public UIInput SearchNameInput;
    public UIButton CoppyMyFriendCodeButton;

    private UILabel myFriendCode;
    private UILabel searchInputFieldMessage;

    protected override void SetupByGameObjectData( GameObjectData obj )
    {
        base.SetupByGameObjectData( obj );

        switch( obj.name )
        {
            case "text0": 
                myFriendCode = obj.GetComponent<UILabel>() ; 
                break;
            case "text1":
                break;
            case "text2": 
                searchInputFieldMessage = obj.GetComponent<UILabel>();
                searchInputFieldMessage.text = G.stringsParamHolder.Param<string>(66249,1); 
                break;
            case "button0":
                CoppyMyFriendCodeButton = obj.GetComponent<UIButton>(); 
                break;
            case "button1":
                SearchButton = obj.GetComponent<UIButton>();
                break;
            case "button2":
                SearchNameInput = obj.GetComponent<UIInput>();
                // Clears the input's label and uses the default keyboard.
                SearchNameInput.label.text = string.Empty;
                SearchNameInput.keyboardType = UIInput.KeyboardType.Default;

                EventDelegate.Add(SearchNameInput.onChange, OnChange);
                break;
        }
    }

    private void OnChange()
    {
        // Removes every newline and carriage return, so "ab\r\ncd" becomes "abcd", and mirrors the
        // result into the label.
        SearchNameInput.value = SearchNameInput.value.Replace("\n", string.Empty).Replace("\r", string.Empty);
        SearchNameInput.label.text = SearchNameInput.value;
    }
        
    protected override void Awake()
    {
        base.Awake();
        // myFriendCode must already be bound from text0 at this point, or this line throws.
        myFriendCode.text = G.UserInfo.FriendCode;

        // An ObservableMonoBehaviour is added to obtain an Update stream for the check below,
        // which runs every frame.
        var monoObservable = gameObject.AddComponent<UniRx.ObservableMonoBehaviour>();
        monoObservable.UpdateAsObservable().Subscribe(_ =>
        {
            // Show the input message while the field is not selected and its text is empty or a single space
            searchInputFieldMessage.enabled = !SearchNameInput.isSelected && (string.IsNullOrEmpty(SearchNameInput.value) || SearchNameInput.value == " ");
        }).AddTo(this);
    }
}
