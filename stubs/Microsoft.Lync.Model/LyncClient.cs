// Stand-in for the Lync / Skype for Business client SDK (Microsoft.Lync.Model), which is not
// published in any package registry. It holds only what the busy-light plug-in calls, keeps the
// client's state in memory, and has a few extra members (marked below) that play the client's side.
using System;
using System.Collections.Generic;
using Microsoft.Lync.Model.Conversation;

namespace Microsoft.Lync.Model
{
    public enum ClientState
    {
        Uninitialized,
        Initialized,
        SignedOut,
        SignedIn
    }

    public class ClientStateChangedEventArgs : EventArgs
    {
        internal ClientStateChangedEventArgs(ClientState newState)
        {
            NewState = newState;
        }

        public ClientState NewState { get; }
    }

    public class LyncClient
    {
        private static LyncClient client = new LyncClient();

        private LyncClient()
        {
            State = ClientState.SignedOut;
            Self = new Self(ContactManager);
        }

        public static LyncClient GetClient()
        {
            return client;
        }

        // Stand-in only: the client program starts anew, signed out.
        public static void Restart()
        {
            client = new LyncClient();
        }

        public event EventHandler<ClientStateChangedEventArgs> StateChanged;

        public ClientState State { get; private set; }

        public Self Self { get; }

        public ConversationManager ConversationManager { get; } = new ConversationManager();

        public DeviceManager DeviceManager { get; } = new DeviceManager();

        public ContactManager ContactManager { get; } = new ContactManager();

        // Stand-in only: the user signs in.
        public void SignIn()
        {
            State = ClientState.SignedIn;
            StateChanged?.Invoke(this, new ClientStateChangedEventArgs(State));
        }
    }

    public class DeviceManager
    {
        public Device ActiveAudioDevice { get; set; } = new Device();
    }

    public class Device
    {
        /// <summary>
        /// Every device is named "Headset" in this stub. The real SDK gives each device its own
        /// name.
        /// </summary>
        public string Name { get; } = "Headset";
    }
}
