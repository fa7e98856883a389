/*
 * Links a running Lync client to native code, which passes in function pointers that are turned
 * into delegates and stored in static fields. StartUpLync reports the client state through
 * bCallback and then forwards later sign-in changes. Initialize, which must run while the client
 * is signed in, caches the client and reports the translated personal note through aCallback. It
 * also subscribes the handlers that turn presence, call and message events into status strings
 * such as "In a call", "Call Ended" or "NEW_MESSAGE". TransferConversation hands the first
 * connected or held call to the user's mobile number and reports the result through
 * aTransCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.Lync.Model;
using Microsoft.Lync.Model.Conversation;
using Microsoft.Lync.Model.Conversation.AudioVideo;
using System.Threading;

using System.Resources;

namespace SFB_BusyLightPOC
{    
    public class SFBImpl
    {
        /// <summary>
        /// Shared by every handler below; it is set by Initialize, or lazily by
        /// TransferConversation, and the event handlers use it without a null check.
        /// </summary>
        private static LyncClient _LyncClient;
        public delegate void SFBcallBack(string f_msg, string f_HsName);
        /// <summary>
        /// Receives a status text and an audio device name, which is "" whenever the event has none
        /// to report; it must be set by Initialize before any subscribed event fires.
        /// </summary>
        public static SFBcallBack aCallback;

        public delegate void LyncStarted(string f_msg);        
        public static LyncStarted bCallback;        

        /// <summary>
        /// Passed to translateLanguage as its language name, so lookups use the
        /// "SFBInterface.Translated_Languages" resource set rather than the English pass-through.
        /// </summary>
        public static string strlanguage = "Translated_Languages";
              

        /// <summary>
        /// Stores the native state callback first, so _LyncClient_StateChanged can use it, then
        /// waits one second before asking for the client. The current state is reported once and
        /// the handler is subscribed only afterwards. An "Invalid" state returns with neither a
        /// report nor a subscription.
        /// </summary>
        public static void StartUpLync(IntPtr ptrCallBack)
        {            
            bCallback = (LyncStarted)Marshal.GetDelegateForFunctionPointer(ptrCallBack, typeof(LyncStarted));
            Thread.Sleep(1000);
            try
            {
                LyncClient f_LyncClient = LyncClient.GetClient();
                if (f_LyncClient != null)
                {
                    string strstate = f_LyncClient.State.ToString();
                    if (strstate == "Invalid")
                    {
                        return;
                    }
                    bCallback(strstate);
                    f_LyncClient.StateChanged += new EventHandler<ClientStateChangedEventArgs>(_LyncClient_StateChanged);
                }
            }
            catch (System.Exception)
            {
                // Failures are only written to the console; the native side gets no callback in
                // this case.
                System.Console.Out.Write("\n start up Exception");
            }
        }
        /// <summary>
        /// Returns true only when the client is found and signed in and every subscription step
        /// completes; any other state, or any exception, gives false.
        /// </summary>
        public static bool Initialize(IntPtr ptrCallBack)
        {
            bool bInitialize = false;
            aCallback = (SFBcallBack)Marshal.GetDelegateForFunctionPointer(ptrCallBack, typeof(SFBcallBack));
            try
            {
                _LyncClient = LyncClient.GetClient();
                if (_LyncClient == null)
                {                    
                    return false;
                }
                if (_LyncClient.State == ClientState.SignedIn)
                {
                    ContactAvailability state =
                        (ContactAvailability)
                        _LyncClient.Self.Contact.GetContactInformation(ContactInformationType.Availability);

                    string personalNote = (string)
                            _LyncClient.Self.Contact.GetContactInformation(
                                ContactInformationType.PersonalNote);
                    // The note is translated before it is sent, so native code receives the
                    // resource text whenever the note matches a resource key.
                    personalNote = SFBInterface.LanguageTranslater.translateLanguage(strlanguage, personalNote);
                    aCallback(personalNote, "");

                    // Handlers are attached only in the signed-in branch; calling Initialize twice
                    // would attach each of them a second time.
                    _LyncClient.Self.Contact.ContactInformationChanged += new EventHandler<ContactInformationChangedEventArgs>(Self_ContactInformationChanged);
                   
                    _LyncClient.ConversationManager.ConversationAdded += new EventHandler<ConversationManagerEventArgs>(ConversationManager_ConversationAdded);
                    _LyncClient.ConversationManager.ConversationRemoved += new EventHandler<ConversationManagerEventArgs>(ConversationManager_ConversationRemoved);
                    bInitialize = true;
                    // Conversations that already exist get the same audio/video and
                    // instant-message hooks that ConversationAdded and ParticipantAdded give to
                    // conversations created later.
                    if (_LyncClient.ConversationManager.Conversations.Count != 0)
                    {
                        foreach (Conversation conversation in _LyncClient.ConversationManager.Conversations)
                        {
                            conversation.Modalities[ModalityTypes.AudioVideo].ModalityStateChanged += new EventHandler<ModalityStateChangedEventArgs>(ModalityStateChanged);
                            foreach (Participant participant in conversation.Participants)
                            {
                                if (!participant.IsSelf)
                                {
                                    // Instant messages are watched only on remote participants, so
                                    // messages the user sends do not raise "NEW_MESSAGE".
                                    InstantMessageModality instMsgMod = (InstantMessageModality)participant.Modalities[ModalityTypes.InstantMessage];
                                    instMsgMod.InstantMessageReceived += new EventHandler<MessageSentEventArgs>(InstantMessageReceived);
                                }
                            }
                        }
                    }
                }
                else
                    bInitialize = false;                                    
            }
            catch (System.Exception)
            {
                bInitialize = false;
                return bInitialize;
            }
            return bInitialize;
        }

        /// <summary>
        /// Returns "" when the client is missing or not signed in; otherwise it returns the
        /// personal note after translation, just as Initialize reports it.
        /// </summary>
        public static string GetClientCurrentState()
        {
            string personalNote = "";
            if (_LyncClient != null)
            {
                if (_LyncClient.State == ClientState.Uninitialized || _LyncClient.State == ClientState.Initialized ||
                    _LyncClient.State == ClientState.SignedOut)
                {
                    return personalNote;
                }
                ContactAvailability state =
                    (ContactAvailability)
                    _LyncClient.Self.Contact.GetContactInformation(ContactInformationType.Availability);

                personalNote = (string)
                        _LyncClient.Self.Contact.GetContactInformation(
                            ContactInformationType.PersonalNote);
                personalNote = SFBInterface.LanguageTranslater.translateLanguage(strlanguage, personalNote);
            }
            return personalNote;

        }
        /// <summary>
        /// Maps a status string to an availability and publishes it asynchronously, with no
        /// callback or state object. "Presenting" publishes DoNotDisturb and "In a call" publishes
        /// Busy; an unknown string or a missing client publishes nothing.
        /// </summary>
        public static void publishStatusChangerequest(string f_State)
        {
            System.Console.Out.Write("\n\nSetter:\n");
            if (_LyncClient != null)
            {
                switch (f_State)
                {
                    case "Busy":
                        _LyncClient.Self.BeginPublishContactInformation(new Dictionary<PublishableContactInformationType, object>
                        {
                            { PublishableContactInformationType.Availability, ContactAvailability.Busy }
                        }, null, null);
                        break;
                    case "Away":
                        _LyncClient.Self.BeginPublishContactInformation(new Dictionary<PublishableContactInformationType, object>
                        {
                            { PublishableContactInformationType.Availability, ContactAvailability.Away }
                        }, null, null);
                        break;
                    case "Available":
                        _LyncClient.Self.BeginPublishContactInformation(new Dictionary<PublishableContactInformationType, object>
                        {
                            { PublishableContactInformationType.Availability, ContactAvailability.Free }
                        }, null, null);
                        break;
                    case "Do not disturb":
                        _LyncClient.Self.BeginPublishContactInformation(new Dictionary<PublishableContactInformationType, object>
                        {
                            { PublishableContactInformationType.Availability, ContactAvailability.DoNotDisturb }
                        }, null, null);
                        break;
                    case "Be right back":
                        _LyncClient.Self.BeginPublishContactInformation(new Dictionary<PublishableContactInformationType, object>
                        {
                            { PublishableContactInformationType.Availability, ContactAvailability.BeRightBack }
                        }, null, null);
                        break;
                    case "Presenting":
                        _LyncClient.Self.BeginPublishContactInformation(new Dictionary<PublishableContactInformationType, object>
                        {
                            { PublishableContactInformationType.Availability, ContactAvailability.DoNotDisturb }
                        }, null, null);
                        break;
                    case "In a call":
                        _LyncClient.Self.BeginPublishContactInformation(new Dictionary<PublishableContactInformationType, object>
                        {
                            { PublishableContactInformationType.Availability, ContactAvailability.Busy }
                        }, null, null);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Runs on every change to the user's own contact. In Uninitialized or Initialized states
        /// it detaches the conversation handlers and reports "Default"; in SignedOut it returns
        /// without any report. Otherwise only a change that includes the personal note is reported,
        /// together with the active audio device name.
        /// </summary>
        public static void Self_ContactInformationChanged(object sender, ContactInformationChangedEventArgs e)
        {
            string personalNote = "";
            string deviceName = _LyncClient.DeviceManager.ActiveAudioDevice?.Name ?? "";
            
            if (_LyncClient.State == Microsoft.Lync.Model.ClientState.Uninitialized
                || _LyncClient.State == Microsoft.Lync.Model.ClientState.Initialized
                || _LyncClient.State == Microsoft.Lync.Model.ClientState.SignedOut)
            {
                if (_LyncClient.State == Microsoft.Lync.Model.ClientState.SignedOut)
                {
                    return;
                }
                // Removing a new delegate instance works here because delegates for the same
                // static method compare equal.
                _LyncClient.ConversationManager.ConversationAdded -= new EventHandler<ConversationManagerEventArgs>(ConversationManager_ConversationAdded);
                _LyncClient.ConversationManager.ConversationRemoved -= new EventHandler<ConversationManagerEventArgs>(ConversationManager_ConversationRemoved);
                personalNote = "Default";                
                aCallback(personalNote, "");
                return;
            }

            Contact contact = sender as Contact;
            if (e.ChangedContactInformation.Contains(ContactInformationType.PersonalNote))
            {
                personalNote = (string)contact.GetContactInformation(ContactInformationType.PersonalNote);
                personalNote = SFBInterface.LanguageTranslater.translateLanguage(strlanguage, personalNote);
                aCallback(personalNote, deviceName);
            }
        }

        /// <summary>
        /// Only Uninitialized and SignedIn transitions are forwarded to native code; Initialized,
        /// SignedOut and any other states are dropped.
        /// </summary>
        public static void _LyncClient_StateChanged(object sender, ClientStateChangedEventArgs e)
        {
            string clientState = e.NewState.ToString();
            switch (e.NewState)
            {
                case ClientState.Uninitialized:
                    bCallback(clientState);                   
                    break;
                case ClientState.Initialized:
                    break;
                case ClientState.SignedIn:
                    bCallback(clientState);
                    break;
                case ClientState.SignedOut:
                    break;
            }
        }

        // This call back event gets triggered when a new conversation is added to the conversation manager.
        private static void ConversationManager_ConversationAdded(object sender, ConversationManagerEventArgs e)
        {
            // Each new conversation gets the call-state handler, and later participants are hooked
            // for instant messages through ParticipantAdded.
            e.Conversation.Modalities[ModalityTypes.AudioVideo].ModalityStateChanged += new EventHandler<ModalityStateChangedEventArgs>(ModalityStateChanged);
            e.Conversation.ParticipantAdded += new EventHandler<ParticipantCollectionChangedEventArgs>(ParticipantAdded);
        }

        private static void ConversationManager_ConversationRemoved(object sender, ConversationManagerEventArgs e)
        {
            // Only a conversation whose audio/video modality was still in Notified state, that is
            // ringing, triggers "Call Ended" on removal. The personal note is then sent again so
            // the status shown returns to presence.
            if (e.Conversation.Modalities[ModalityTypes.AudioVideo].State == ModalityState.Notified)
            {
                aCallback("Call Ended", "");
                string personalNote = (string)
                       _LyncClient.Self.Contact.GetContactInformation(
                           ContactInformationType.PersonalNote);
                personalNote = SFBInterface.LanguageTranslater.translateLanguage(strlanguage, personalNote);                                                
                aCallback(personalNote, "");
            }
        }




        private static void ParticipantAdded(object sender, ParticipantCollectionChangedEventArgs e)
        {
            if (!e.Participant.IsSelf)
            {
                InstantMessageModality instMsgMod = 
                    (InstantMessageModality)e.Participant.Modalities[ModalityTypes.InstantMessage];
                instMsgMod.InstantMessageReceived += new EventHandler<MessageSentEventArgs>(InstantMessageReceived);                    
            }
        }

        private static void InstantMessageReceived(object sender, MessageSentEventArgs e)
        {
            aCallback("NEW_MESSAGE", "");
        }

        // Handles the state change in the modalities.
        private static void ModalityStateChanged(object sender, ModalityStateChangedEventArgs e)
        {
            // The device name is read up front but sent only with the Connected report.
            string deviceName = _LyncClient.DeviceManager.ActiveAudioDevice?.Name ?? "";

            // Disconnected reports "Call Ended" and then the translated personal note; Connected,
            // Notified and Connecting map to "In a call", "Incoming call" and "Outgoing call". Any
            // other state is ignored.
            if (e.NewState == ModalityState.Disconnected)
            {
                aCallback("Call Ended", "");
                string personalNote = (string)
                       _LyncClient.Self.Contact.GetContactInformation(
                           ContactInformationType.PersonalNote);
                personalNote = SFBInterface.LanguageTranslater.translateLanguage(strlanguage, personalNote);                
                aCallback(personalNote, "");

                return;
            }
            else if (e.NewState == ModalityState.Connected)
            {
                aCallback("In a call", deviceName);   
                return;
            }
            else if (e.NewState == ModalityState.Notified)
            {
                aCallback("Incoming call", "");
                return;
            }
            else if (e.NewState == ModalityState.Connecting)
            {
                aCallback("Outgoing call", "");
                return;
            }
        }
        public delegate void TransferCall(string f_msg);
        public static TransferCall aTransCallback;

        public static void TransferConversation(IntPtr ptrCallBack)
        {            
            Conversation activeConversation = null;
            bool isActive = false;
            if (_LyncClient == null)
            _LyncClient = LyncClient.GetClient();

            // The transfer callback is stored before the search, because every outcome, including
            // "NO_ACTIVE_CALL", is reported through it.
            aTransCallback = (TransferCall)Marshal.GetDelegateForFunctionPointer(ptrCallBack, typeof(TransferCall));

            if (_LyncClient.ConversationManager.Conversations.Count != 0)
            {
                foreach (Conversation conversation in _LyncClient.ConversationManager.Conversations)
                {
                    // Takes the first conversation whose audio/video is connected or on hold and
                    // stops searching there.
                    if (conversation.Modalities[ModalityTypes.AudioVideo].State == ModalityState.Connected
                        || conversation.Modalities[ModalityTypes.AudioVideo].State == ModalityState.OnHold)                    
                    {
                        activeConversation = conversation;
                        isActive = true;
                        Console.WriteLine("\n\n Transferring Call...");
                        break;
                    }                    
                }
            }
            if (!isActive)
            {
                aTransCallback("NO_ACTIVE_CALL");
                return;
            }            
            try
            {
                AVModality avModality = (AVModality)activeConversation.Modalities[ModalityTypes.AudioVideo];
                // The user's own mobile phone entry supplies a URI, which is then resolved to a
                // contact so its aggregated phone numbers can be read.
                Phone mobilePhone = _LyncClient.Self.GetPhone(ContactEndpointType.MobilePhone);
                Contact mobileContact = _LyncClient.ContactManager.GetContactByUri(mobilePhone.Endpoint.Uri);

                if (mobileContact != null)
                {
                    List<string> reason = new List<string>();                    
                    // Packs the expected state, the reason list and the modality into the async
                    // state, so TransferModalityCallback can unpack them by index 0, 1 and 2.
                    object[] state = { ModalityState.Transferring, reason, avModality };

                    if (avModality.State == ModalityState.Connected
                        || avModality.State == ModalityState.OnHold)
                    {
                        ContactEndpoint mobileEndpoint = null;

                        List<object> endpoints = (List<object>)mobileContact.GetContactInformation(ContactInformationType.AggregatedPhoneNumbers);

                        // No break follows a match, so if several mobile entries exist the last
                        // one in the list is used.
                        foreach (ContactEndpoint endpoint in endpoints)
                        {
                            if (endpoint.Type == ContactEndpointType.MobilePhone)
                            {
                                mobileEndpoint = endpoint;
                            }
                        }
                        if (mobileEndpoint == null)
                        {
                            aTransCallback("MOBILE_NUMBER_NOT_FOUND");
                            return;
                        }
                        avModality.BeginTransfer(mobileEndpoint, TransferOptions.None,
                                                            new AsyncCallback(TransferModalityCallback), state);
                    }                                
                }
            }
            catch (ItemNotFoundException)
            {
                // An ItemNotFoundException, such as when no mobile phone entry exists, is reported
                // in the same way as a missing mobile endpoint; any other exception is reported as
                // "DLL_EXCEPTION".
                aTransCallback("MOBILE_NUMBER_NOT_FOUND");                
            }
            catch (System.Exception)
            {
                aTransCallback("DLL_EXCEPTION");
            }
        }
        /// <summary>
        /// Completes the transfer started by TransferConversation and reports "TRANSFER_COMPLETE",
        /// or "TRANSFER_NOT_COMPLETE" if EndTransfer throws. Nothing is reported when the async
        /// result is not complete.
        /// </summary>
        private static void TransferModalityCallback(IAsyncResult ar)
        {            
            bool iserr = false;
            if (ar.IsCompleted)
            {
                object[] asyncState = (object[])ar.AsyncState;
                ModalityState transferState = (ModalityState)asyncState[0];
                IList<string> reason = (List<string>)asyncState[1];
                AVModality avModality = (AVModality)asyncState[2];                    
               
                try
                {
                    avModality.EndTransfer(out transferState, out reason, ar);
                }
                catch (Exception)
                {
                    aTransCallback("TRANSFER_NOT_COMPLETE");
                    iserr = true;
                }
                if (!iserr)
                {
                    aTransCallback("TRANSFER_COMPLETE");                    
                }                                                 
            }
        }
    }
}
