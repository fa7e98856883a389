using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Lync.Model;
using Microsoft.Lync.Model.Conversation;
using SFB_BusyLightPOC;

namespace BusyLightPluginExample
{
    // Plays the native host: hands the plug-in function pointers and prints what it calls back.
    internal class Program
    {
        private static readonly SFBImpl.LyncStarted started = msg => Console.WriteLine("client state: " + msg);
        private static readonly SFBImpl.SFBcallBack changed = (msg, hsName) => Console.WriteLine("status: " + msg + (hsName == "" ? "" : " (" + hsName + ")"));
        private static readonly SFBImpl.TransferCall transferred = msg => Console.WriteLine("transfer: " + msg);

        private static void Main()
        {
            // SignIn, BeginPublishContactInformation, AddConversation, AddParticipant, Receive, SetState
            // and SetPhone play the user at the Lync client.
            LyncClient client = LyncClient.GetClient();
            SFBImpl.StartUpLync(Marshal.GetFunctionPointerForDelegate(started));
            client.SignIn();
            client.Self.BeginPublishContactInformation(new Dictionary<PublishableContactInformationType, object>
            {
                { PublishableContactInformationType.PersonalNote, "Beschäftigt" }
            }, null, null);
            Console.WriteLine("Initialize: " + SFBImpl.Initialize(Marshal.GetFunctionPointerForDelegate(changed)));
            Console.WriteLine("current note: " + SFBImpl.GetClientCurrentState());
            SFBImpl.publishStatusChangerequest("Busy");
            Console.WriteLine("availability: " + client.Self.Contact.GetContactInformation(ContactInformationType.Availability));

            Conversation conversation = client.ConversationManager.AddConversation();
            ((InstantMessageModality)conversation.AddParticipant().Modalities[ModalityTypes.InstantMessage]).Receive();
            conversation.Modalities[ModalityTypes.AudioVideo].SetState(ModalityState.Notified);
            conversation.Modalities[ModalityTypes.AudioVideo].SetState(ModalityState.Connected);
            client.Self.SetPhone(ContactEndpointType.MobilePhone, "tel:+4915112345678");
            SFBImpl.TransferConversation(Marshal.GetFunctionPointerForDelegate(transferred));
        }
    }
}
