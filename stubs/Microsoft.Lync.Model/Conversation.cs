// Stand-in for the Lync / Skype for Business client SDK (Microsoft.Lync.Model.Conversation):
// conversations, their participants and modalities.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Lync.Model.Conversation.AudioVideo;

namespace Microsoft.Lync.Model.Conversation
{
    public enum ModalityTypes
    {
        AudioVideo,
        InstantMessage
    }

    public enum ModalityState
    {
        Disconnected,
        Notified,
        Connecting,
        Connected,
        OnHold,
        Transferring
    }

    public class ConversationManagerEventArgs : EventArgs
    {
        internal ConversationManagerEventArgs(Conversation conversation)
        {
            Conversation = conversation;
        }

        public Conversation Conversation { get; }
    }

    public class ParticipantCollectionChangedEventArgs : EventArgs
    {
        internal ParticipantCollectionChangedEventArgs(Participant participant)
        {
            Participant = participant;
        }

        public Participant Participant { get; }
    }

    public class ModalityStateChangedEventArgs : EventArgs
    {
        internal ModalityStateChangedEventArgs(ModalityState newState)
        {
            NewState = newState;
        }

        public ModalityState NewState { get; }
    }

    public class MessageSentEventArgs : EventArgs
    {
    }

    public class ConversationManager
    {
        public event EventHandler<ConversationManagerEventArgs> ConversationAdded;

        public event EventHandler<ConversationManagerEventArgs> ConversationRemoved;

        public List<Conversation> Conversations { get; } = new List<Conversation>();

        // Stand-in only: a conversation starts.
        public Conversation AddConversation()
        {
            Conversation conversation = new Conversation();
            Conversations.Add(conversation);
            ConversationAdded?.Invoke(this, new ConversationManagerEventArgs(conversation));
            return conversation;
        }
    }

    public class Conversation
    {
        internal Conversation()
        {
            Modalities[ModalityTypes.AudioVideo] = new AVModality();
            Participants.Add(new Participant(true));
        }

        public event EventHandler<ParticipantCollectionChangedEventArgs> ParticipantAdded;

        public Dictionary<ModalityTypes, Modality> Modalities { get; } = new Dictionary<ModalityTypes, Modality>();

        public List<Participant> Participants { get; } = new List<Participant>();

        // Stand-in only: someone else joins the conversation.
        public Participant AddParticipant()
        {
            Participant participant = new Participant(false);
            Participants.Add(participant);
            ParticipantAdded?.Invoke(this, new ParticipantCollectionChangedEventArgs(participant));
            return participant;
        }
    }

    public class Participant
    {
        internal Participant(bool isSelf)
        {
            IsSelf = isSelf;
            Modalities[ModalityTypes.InstantMessage] = new InstantMessageModality();
        }

        public bool IsSelf { get; }

        public Dictionary<ModalityTypes, Modality> Modalities { get; } = new Dictionary<ModalityTypes, Modality>();
    }

    public class Modality
    {
        public event EventHandler<ModalityStateChangedEventArgs> ModalityStateChanged;

        public ModalityState State { get; private set; }

        // Stand-in only: the call rings, connects, ends...
        public void SetState(ModalityState state)
        {
            State = state;
            ModalityStateChanged?.Invoke(this, new ModalityStateChangedEventArgs(state));
        }

        // The call goes to the target and leaves this client; completes at once.
        public IAsyncResult BeginTransfer(ContactEndpoint target, TransferOptions options, AsyncCallback callback, object state)
        {
            SetState(ModalityState.Transferring);
            SetState(ModalityState.Disconnected);
            IAsyncResult result = new CompletedResult(state);
            callback(result);
            return result;
        }

        public void EndTransfer(out ModalityState state, out IList<string> reasons, IAsyncResult result)
        {
            state = State;
            reasons = new List<string>();
        }
    }

    public class InstantMessageModality : Modality
    {
        public event EventHandler<MessageSentEventArgs> InstantMessageReceived;

        // Stand-in only: a message arrives.
        public void Receive()
        {
            InstantMessageReceived?.Invoke(this, new MessageSentEventArgs());
        }
    }

    internal class CompletedResult : IAsyncResult
    {
        internal CompletedResult(object state)
        {
            AsyncState = state;
        }

        public object AsyncState { get; }

        public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);

        public bool CompletedSynchronously { get { return true; } }

        public bool IsCompleted { get { return true; } }
    }
}
