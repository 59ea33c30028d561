/* Stand-in for the native GangSDK library (libgangunity.so): the entry points GangSDK.cs imports with DllImport("gangunity").
   No community service exists here: login succeeds, the friends list is what setFriendsGangSDK was handed (empty until then),
   add/invite report success, the community pages open and close at once, and no push ever arrives. Callbacks are called
   before the function returns and never kept. */
#include <stdlib.h>
#include <string.h>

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

static char *friends;

/* Not in the real library: the player (or a test) hands in the friends list, a JSON list of {friendid, gameuserid, nickname, iconurl}. */
void setFriendsGangSDK(const char *json)
{
    free(friends);
    friends = json ? strdup(json) : 0;
}

void getFriends(StringCallback success, StringCallback failure)
{
    if (success) success(friends ? friends : "[]");
}

void addFriend(const char *userid, StringCallback success, StringCallback failure)
{
    if (success) success(userid);
}

void sendInviteMessage(const char *userids, const char *message, StringCallback success, StringCallback failure)
{
    if (success) success(userids);
}
