// Stand-in for the Lync / Skype for Business client SDK (Microsoft.Lync.Model): the user's own
// contact, published presence, phones and contact look-up.
using System;
using System.Collections.Generic;

namespace Microsoft.Lync.Model
{
    public enum ContactInformationType
    {
        Availability,
        PersonalNote,
        AggregatedPhoneNumbers
    }

    // Same order as ContactInformationType: a published item is stored under the same number.
    public enum PublishableContactInformationType
    {
        Availability,
        PersonalNote
    }

    public enum ContactAvailability
    {
        Free,
        Busy,
        BeRightBack,
        Away,
        DoNotDisturb
    }

    public enum ContactEndpointType
    {
        MobilePhone
    }

    public class ItemNotFoundException : Exception
    {
    }

    public class ContactInformationChangedEventArgs : EventArgs
    {
        internal ContactInformationChangedEventArgs(List<ContactInformationType> changed)
        {
            ChangedContactInformation = changed;
        }

        public List<ContactInformationType> ChangedContactInformation { get; }
    }

    public class Contact
    {
        internal readonly Dictionary<ContactInformationType, object> Information = new Dictionary<ContactInformationType, object>();

        public event EventHandler<ContactInformationChangedEventArgs> ContactInformationChanged;

        public object GetContactInformation(ContactInformationType type)
        {
            return Information[type];
        }

        internal void Change(List<ContactInformationType> changed)
        {
            ContactInformationChanged?.Invoke(this, new ContactInformationChangedEventArgs(changed));
        }
    }

    public class ContactEndpoint
    {
        internal ContactEndpoint(ContactEndpointType type, string uri)
        {
            Type = type;
            Uri = uri;
        }

        public ContactEndpointType Type { get; }

        public string Uri { get; }
    }

    public class Phone
    {
        internal Phone(ContactEndpoint endpoint)
        {
            Endpoint = endpoint;
        }

        public ContactEndpoint Endpoint { get; }
    }

    public class ContactManager
    {
        internal readonly Dictionary<string, Contact> Contacts = new Dictionary<string, Contact>();

        public Contact GetContactByUri(string uri)
        {
            if (!Contacts.ContainsKey(uri))
            {
                throw new ItemNotFoundException();
            }
            return Contacts[uri];
        }
    }

    public class Self
    {
        private readonly ContactManager contactManager;
        private readonly Dictionary<ContactEndpointType, Phone> phones = new Dictionary<ContactEndpointType, Phone>();

        internal Self(ContactManager contactManager)
        {
            this.contactManager = contactManager;
            Contact.Information[ContactInformationType.Availability] = ContactAvailability.Free;
            Contact.Information[ContactInformationType.PersonalNote] = "";
        }

        public Contact Contact { get; } = new Contact();

        public void BeginPublishContactInformation(IDictionary<PublishableContactInformationType, object> items, AsyncCallback callback, object state)
        {
            List<ContactInformationType> changed = new List<ContactInformationType>();
            foreach (KeyValuePair<PublishableContactInformationType, object> item in items)
            {
                Contact.Information[(ContactInformationType)item.Key] = item.Value;
                changed.Add((ContactInformationType)item.Key);
            }
            Contact.Change(changed);
        }

        public Phone GetPhone(ContactEndpointType type)
        {
            return phones[type];
        }

        // Stand-in only: the user enters a phone number, which then resolves to a contact.
        public void SetPhone(ContactEndpointType type, string uri)
        {
            ContactEndpoint endpoint = new ContactEndpoint(type, uri);
            phones[type] = new Phone(endpoint);
            Contact contact = new Contact();
            contact.Information[ContactInformationType.AggregatedPhoneNumbers] = new List<object> { endpoint };
            contactManager.Contacts[uri] = contact;
        }
    }
}
