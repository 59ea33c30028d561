/* Stand-in for the native GangSDK library (libgangunity.so): the entry points GangSDK.cs imports with DllImport("gangunity").
   No community service exists here: login succeeds, the friends list is empty, add/invite report success, the community
   pages open and close at once, and no push ever arrives. Callbacks are called before the function returns and never kept. */

typedef void (*VoidCallback)(void);
typedef void (*StringCallback)(const char *text);
typedef void (*LoginFailureCallback)(const char *errorDomain, int errorCode, const char *errorDescription);

void loginGangSDK(const char *userid, const char *nickname, const char *headIconUrl, int gameLevel, const char *gameRole,
                  const char *extParams, VoidCallback success, LoginFailureCallback failure)
{
    if (userid == 0 || userid[0] == 0)
    {
        if (failure) failure("gangunity", 1, "empty user id");
        return;
    }
    if (success) success();
}

static void openAndClose(VoidCallback started, VoidCallback stoped)
{
    if (started) started();
    if (stoped) stoped();
}

void jumpGangSDK(int needPauseUnity, VoidCallback started, VoidCallback stoped)
{
    openAndClose(started, stoped);
}

void jumpFriendGangSDK(int needPauseUnity, VoidCallback started, VoidCallback stoped)
{
    openAndClose(started, stoped);
}

void showFriendList(int needPauseUnity, VoidCallback started, VoidCallback stoped)
{
    openAndClose(started, stoped);
}

void registerReceiverGangSDK(StringCallback onFollowGame, StringCallback onInvite, StringCallback onClickedInvite)
{
}

void exitGangSDK(int isUnityMain)
{
}

void getFriends(StringCallback success, StringCallback failure)
{
    if (success) success("[]");
}

void addFriend(const char *userid, StringCallback success, StringCallback failure)
{
    if (success) success(userid);
}

void sendInviteMessage(const char *userids, const char *message, StringCallback success, StringCallback failure)
{
    if (success) success(userids);
}
