using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace GalroLio.Common
{
    /// <summary>The client's part of the configuration: the address book and the list of servers connected to.</summary>
    public class RaClientConfig
    {
        public RaClientAddressBook ServersAddressBook { get; set; } = new RaClientAddressBook();
        /// <summary>The partners connected to, newest first.</summary>
        public RaClientAddressBook ServersList { get; set; } = new RaClientAddressBook { MaxItems = 20 };
        public bool FullScreenMode { get; set; }
        public ApplyReservedKeyCombinationsMode ApplyReservedKeyCombinationsMode { get; set; }
        public int ConsoleMaxItems { get; set; } = 100;
    }

    /// <summary>The address book: contacts by Id (matched without regard to case), at most MaxItems of them when MaxItems is above zero. Exported and imported as XML.</summary>
    [XmlRoot("AddressBook")]
    public class RaClientAddressBook
    {
        public int MaxItems { get; set; }

        public List<RaClientAddressBookItem> Items { get; set; } = new List<RaClientAddressBookItem>();

        public RaClientAddressBookItem GetItem(string id)
        {
            return Items.FirstOrDefault(item => string.Equals(item.Id, id, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>Adds the item; an item with the same Id is replaced when replaceExisting, else kept. False when nothing was added or the book is full.</summary>
        public bool Add(RaClientAddressBookItem item, bool replaceExisting)
        {
            var existing = GetItem(item.Id);
            if (existing != null)
            {
                if (!replaceExisting)
                    return false;
                Items[Items.IndexOf(existing)] = item;
                return true;
            }
            if (MaxItems > 0 && Items.Count >= MaxItems)
                return false;
            Items.Add(item);
            return true;
        }

        /// <summary>Puts the id first (keeping what is known of it) and drops what exceeds MaxItems.</summary>
        public void AddFirst(string id)
        {
            var item = GetItem(id) ?? new RaClientAddressBookItem { Id = id };
            Items.Remove(item);
            Items.Insert(0, item);
            if (MaxItems > 0 && Items.Count > MaxItems)
                Items.RemoveRange(MaxItems, Items.Count - MaxItems);
        }

        public void Remove(string id) => Items.RemoveAll(item => string.Equals(item.Id, id, StringComparison.CurrentCultureIgnoreCase));
    }

    /// <summary>One contact: the remote computer's Id, its computer name, the name the user gave it and a comment.</summary>
    public class RaClientAddressBookItem : INotifyPropertyChanged
    {
        private string m_id, m_computerName, m_contactName, m_comment;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get { return m_id; } set { m_id = value; OnPropertyChanged("Id"); } }
        public string ComputerName { get { return m_computerName; } set { m_computerName = value; OnPropertyChanged("ComputerName"); } }
        public string ContactName { get { return m_contactName; } set { m_contactName = value; OnPropertyChanged("ContactName"); } }
        public string Comment { get { return m_comment; } set { m_comment = value; OnPropertyChanged("Comment"); } }

        public void Copy(RaClientAddressBookItem target)
        {
            target.Id = Id;
            target.ComputerName = ComputerName;
            target.ContactName = ContactName;
            target.Comment = Comment;
        }

        /// <summary>The contact name, else (when withComputerName) the computer name, else empty.</summary>
        public string GetDescription(bool withComputerName)
        {
            if (!string.IsNullOrEmpty(ContactName))
                return ContactName;
            return withComputerName && !string.IsNullOrEmpty(ComputerName) ? ComputerName : string.Empty;
        }

        /// <summary>"Description (Id)", or the Id alone when there is no description.</summary>
        public string GetDisplayName()
        {
            var description = GetDescription(true);
            return string.IsNullOrEmpty(description) ? Id : $"{description} ({Id})";
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
