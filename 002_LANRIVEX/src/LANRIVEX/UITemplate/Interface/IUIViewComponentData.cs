namespace LANRIVEX.UITemplate.Interface
{
    /// <summary>
    /// The inspector data of a UI template view; the panel adds the view only when its data is ready.
    /// </summary>
    public interface IUIViewComponentData
    {
        bool IsReady { get; }
    }
}
