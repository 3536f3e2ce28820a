// Stands in for the video-call service (one room at a time). The operator's side joins, leaves and sends messages,
// each printed to the console; the host plays the remote users through RemoteJoin, RemoteLeave and RemoteSend.
using System;

namespace VideoCallService
{
    public static class VideoCall
    {
        public static event Action<string> UserJoined;             // uid
        public static event Action<string> UserOffline;            // uid
        public static event Action<string, string> StreamMessage;  // uid, message

        static bool InCall;
        static string Room;

        public static void Join(string room)
        {
            Room = room;
            InCall = true;
            Console.WriteLine("[call] joined " + room);
        }

        public static void Leave()
        {
            if (!InCall) return;
            Console.WriteLine("[call] left " + Room);
            InCall = false;
            Room = null;
        }

        public static void Send(string message)
        {
            if (InOrSay()) Console.WriteLine("[call] -> " + message);
        }

        public static void RemoteJoin(string uid)
        {
            if (InOrSay()) UserJoined?.Invoke(uid);
        }

        public static void RemoteLeave(string uid)
        {
            if (InOrSay()) UserOffline?.Invoke(uid);
        }

        public static void RemoteSend(string uid, string message)
        {
            if (InOrSay()) StreamMessage?.Invoke(uid, message);
        }

        // Remote users are only seen, and messages only sent, while in a call.
        static bool InOrSay()
        {
            if (!InCall) Console.WriteLine("[call] not in a call");
            return InCall;
        }
    }
}
