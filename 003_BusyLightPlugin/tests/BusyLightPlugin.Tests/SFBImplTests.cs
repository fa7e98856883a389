using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Lync.Model;
using Microsoft.Lync.Model.Conversation;
using SFB_BusyLightPOC;
using Xunit;

namespace BusyLightPlugin.Tests
{
    public class SFBImplTests
    {
        private readonly List<string> reports = new List<string>();
        private readonly SFBImpl.LyncStarted started;
        private readonly SFBImpl.SFBcallBack changed;
        private readonly SFBImpl.TransferCall transferred;
        private readonly LyncClient client;

        public SFBImplTests()
        {
            // These delegates stay in fields because a native function pointer does not keep its
            // delegate alive.
            started = msg => reports.Add(msg);
            changed = (msg, hsName) => reports.Add(msg + "|" + hsName);
            transferred = msg => reports.Add(msg);
            // Restart must come before GetClient. Otherwise the field holds the previous test's
            // client with its old state and handlers.
            LyncClient.Restart();
            client = LyncClient.GetClient();
        }

        private void SignInWithNote(string note)
        {
            client.SignIn();
            SetNote(note);
            // Initialize runs after the note is set, and its first report is cleared. Tests then
            // see only what follows.
            SFBImpl.Initialize(Marshal.GetFunctionPointerForDelegate(changed));
            reports.Clear();
        }

        private void SetNote(string note)
        {
            client.Self.BeginPublishContactInformation(new Dictionary<PublishableContactInformationType, object>
            {
                { PublishableContactInformationType.PersonalNote, note }
            }, null, null);
        }

        [Fact]
        public void StartUpLyncReportsTheStateAndLaterChanges()
        {
            // The current state is reported at once, and then each change.
            SFBImpl.StartUpLync(Marshal.GetFunctionPointerForDelegate(started));
            client.SignIn();

            Assert.Equal(new[] { "SignedOut", "SignedIn" }, reports);
        }

        [Fact]
        public void InitializeReportsTheTranslatedNoteOnlyWhenSignedIn()
        {
            // While signed out, Initialize returns false and reports nothing.
            Assert.False(SFBImpl.Initialize(Marshal.GetFunctionPointerForDelegate(changed)));
            Assert.Empty(reports);

            client.SignIn();
            SetNote("Beschäftigt");
            Assert.True(SFBImpl.Initialize(Marshal.GetFunctionPointerForDelegate(changed)));
            // The German note comes back as "Busy", with an empty device name outside a call.
            Assert.Equal(new[] { "Busy|" }, reports);
        }

        [Fact]
        public void ReportsEachCallStateAndTheNoteAfterTheCall()
        {
            SignInWithNote("Disponible");
            Modality call = client.ConversationManager.AddConversation().Modalities[ModalityTypes.AudioVideo];

            call.SetState(ModalityState.Notified);
            call.SetState(ModalityState.Connecting);
            call.SetState(ModalityState.Connected);
            call.SetState(ModalityState.Disconnected);

            // Only Connected carries the device name. After the call ends, the note ("Disponible"
            // as "Available") is reported again.
            Assert.Equal(new[] { "Incoming call|", "Outgoing call|", "In a call|Headset", "Call Ended|", "Available|" }, reports);
        }

        [Fact]
        public void ReportsTheNoteAndTheCallWhileNoAudioDeviceIsActive()
        {
            SignInWithNote("");
            // With no active device, the name is empty and the reports still come.
            client.DeviceManager.ActiveAudioDevice = null;
            Modality call = client.ConversationManager.AddConversation().Modalities[ModalityTypes.AudioVideo];

            SetNote("Beschäftigt");
            call.SetState(ModalityState.Connected);

            Assert.Equal(new[] { "Busy|", "In a call|" }, reports);
        }

        [Fact]
        public void ReportsANewInstantMessage()
        {
            SignInWithNote("");
            Participant participant = client.ConversationManager.AddConversation().AddParticipant();

            ((InstantMessageModality)participant.Modalities[ModalityTypes.InstantMessage]).Receive();

            Assert.Equal(new[] { "NEW_MESSAGE|" }, reports);
        }

        [Fact]
        public void PublishesTheAvailabilityOfEachState()
        {
            SignInWithNote("");
            // The mapping is not one-to-one: "Offline" publishes BeRightBack, "Presenting"
            // DoNotDisturb, and "In a call" Busy.
            var cases = new (string, ContactAvailability)[]
            {
                ("Busy", ContactAvailability.Busy),
                ("Away", ContactAvailability.Away),
                ("Available", ContactAvailability.Free),
                ("Do not disturb", ContactAvailability.DoNotDisturb),
                ("Be right back", ContactAvailability.BeRightBack),
                ("Offline", ContactAvailability.BeRightBack),
                ("Presenting", ContactAvailability.DoNotDisturb),
                ("In a call", ContactAvailability.Busy)
            };

            foreach (var item in cases)
            {
                SFBImpl.publishStatusChangerequest(item.Item1);
                Assert.Equal(item.Item2, client.Self.Contact.GetContactInformation(ContactInformationType.Availability));
            }
        }

        [Fact]
        public void TransfersOnlyAConnectedCallToTheMobile()
        {
            SignInWithNote("");
            SFBImpl.TransferConversation(Marshal.GetFunctionPointerForDelegate(transferred));
            Assert.Equal(new[] { "NO_ACTIVE_CALL" }, reports);

            client.Self.SetPhone(ContactEndpointType.MobilePhone, "tel:+4915112345678");
            Modality call = client.ConversationManager.AddConversation().Modalities[ModalityTypes.AudioVideo];
            call.SetState(ModalityState.Connected);
            reports.Clear();
            SFBImpl.TransferConversation(Marshal.GetFunctionPointerForDelegate(transferred));

            // Only the last report is checked, because other reports may come before it.
            Assert.Equal("TRANSFER_COMPLETE", reports[reports.Count - 1]);
        }
    }
}
