// Stands in for the cafe community SDK's IGLink: the calls the game makes on the community widget.
public interface IGLink
{
    void syncGameUserId(string gameUserId);

    void setUseWidgetScreenShot(bool useScreenShot);

    void setUseWidgetVideoRecord(bool useVideoRecord);

    void setShowWidgetWhenUnloadSDK(bool showWidget);

    void startWidget();

    void executeHome();

    void executeArticlePostWithImage(string imageUri);
}
