// Stand-in for the GCloud Voice SDK (Tencent's real-time voice engine): no audio; it keeps the room, mic and speaker
// state, gives each join a member id, and hands the driver's "who is speaking" to OnMemberVoice on Poll.
using System.Collections.Generic;

namespace gcloud_voice
{
    public enum GCloudVoiceMode { RealTime = 0 }

    public enum GCloudVoiceCompleteCode { GV_ON_JOINROOM_SUCC = 1 }

    public delegate void JoinRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);

    // members: pairs of (member id, 1 speaking / 0 silent), count = number of pairs
    public delegate void MemberVoiceHandler(int[] members, int count);

    public class GCloudVoice
    {
        static GCloudVoice engine;
        static int lastMemberID;
        static readonly Queue<int[]> voices = new Queue<int[]>();

        public event JoinRoomCompleteHandler OnJoinRoomComplete;
        public event MemberVoiceHandler OnMemberVoice;

        string pendingRoom;

        public string RoomName { get; private set; }
        public bool MicOpen { get; private set; }
        public bool SpeakerOpen { get; private set; }
        public bool Paused { get; private set; }

        public static GCloudVoice GetEngine()
        {
            return engine ?? (engine = new GCloudVoice());
        }

        public int SetAppInfo(string appID, string appKey, string openID) => 0;

        public int Init() => 0;

        public int SetMode(GCloudVoiceMode mode) => 0;

        // Joined on the next Poll.
        public int JoinTeamRoom(string roomName, int msTimeout)
        {
            pendingRoom = roomName;
            return 0;
        }

        public int QuitRoom(string roomName, int msTimeout)
        {
            RoomName = pendingRoom = null;
            MicOpen = SpeakerOpen = false;
            return 0;
        }

        public int OpenMic() { MicOpen = RoomName != null; return 0; }

        public int CloseMic() { MicOpen = false; return 0; }

        public int OpenSpeaker() { SpeakerOpen = RoomName != null; return 0; }

        public int CloseSpeaker() { SpeakerOpen = false; return 0; }

        public int Pause() { Paused = true; return 0; }

        public int Resume() { Paused = false; return 0; }

        // Delivers the callbacks (the game calls it every frame).
        public int Poll()
        {
            if (pendingRoom != null)
            {
                RoomName = pendingRoom;
                pendingRoom = null;
                OnJoinRoomComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC, RoomName, ++lastMemberID);
            }
            while (voices.Count > 0)
            {
                int[] members = voices.Dequeue();
                if (RoomName != null && !Paused)
                {
                    OnMemberVoice?.Invoke(members, members.Length / 2);
                }
            }
            return 0;
        }

        // Driver (tests, player program): another member of the voice room starts or stops speaking.
        public static void Speak(int memberID, bool speaking)
        {
            voices.Enqueue(new[] { memberID, speaking ? 1 : 0 });
        }

        public static void Reset()
        {
            engine = null;
            lastMemberID = 0;
            voices.Clear();
        }
    }
}
