/*
 * Tree node for an address-book contact that keeps its display name in step with an editable proxy
 * of the contact's data and supports substring search over it. The constructor that takes an item
 * wraps it in an EditServerConfigInfo and subscribes UpdateDisplayName to the proxy's
 * PropertyChanged. It then computes the name once and calls BeginEdit. From then on, every
 * property change on the proxy rebuilds DisplayName from its Id, ContactName and ComputerName
 * members.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using GalroLio.Common;
using LorvaTia.ViewModel;
using LorvaTia.ViewModel.EditObjects;
using LorvaTia.ViewModel.Options;
using TorbeRo.Shared.DynamicProxies;

namespace LorvaTia.ViewModel
{
  [Obfuscation]
  public class ContactNode : TreeNode
  {
    public RaClientAddressBookItem ServerInfo { get; set; }

    /// <summary>
    /// Nodes start as new until a caller clears the flag. The setter raises a change notification
    /// even when the value is unchanged.
    /// </summary>
    private bool m_isNew = true;
    public bool IsNew
    {
      get { return m_isNew; }
      set
      {
        m_isNew = value;
        OnPropertyChanged("IsNew");
      }
    }

    public bool IsInAddressBook { get; set; }

    public ContactNode()
    {
    }

    public ContactNode(RaClientAddressBookItem serverInfo)
    {
      ServerInfo = serverInfo;
      m_editObject = new EditServerConfigInfo(ServerInfo);
      m_editObject.PropertyChanged += UpdateDisplayName;
      // Computes the initial name before editing begins. The property name passed in is ignored by
      // the handler.
      UpdateDisplayName(m_editObject, new PropertyChangedEventArgs("Id"));
      m_editObject.BeginEdit();
    }

    /// <summary>
    /// Reads the proxy's current, possibly unsaved members rather than ServerInfo, so the name
    /// follows edits in progress. Members that aren't strings become null.
    /// </summary>
    public void UpdateDisplayName(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      object o;
      m_editObject.TryGetMember("Id", out o);
      string id = o as string;
      m_editObject.TryGetMember("ContactName", out o);
      string contactName = o as string;
      m_editObject.TryGetMember("ComputerName", out o);
      string computerName = o as string;

      DisplayName = GetDisplayName(id, contactName, computerName);
    }

    /// <summary>
    /// Builds the name from the stored ServerInfo instead, ignoring any pending edits in the proxy.
    /// </summary>
    public void UpdateDisplayName()
    {
      DisplayName = ServerInfo.GetDisplayName();
    }

    /// <summary>
    /// Reuses RaClientAddressBookItem's naming rule by building a throwaway item from the three
    /// values.
    /// </summary>
    public static string GetDisplayName(string id, string contactName, string computerName)
    {
      return new RaClientAddressBookItem
             {
               ContactName = contactName,
               ComputerName = computerName,
               Id = id
             }.GetDisplayName();
    }

    public bool SearchInDisplayName(string searchString)
    {
      if(string.IsNullOrEmpty(searchString))
        return false;
      // Spaces are stripped, so "12 34" matches an Id containing "1234"; Id, contact name and
      // computer name may be null (a recent partner has no names yet).
      var id = searchString.Replace(" ", string.Empty);
      if(string.IsNullOrEmpty(id))
        return false;
      if(ServerInfo.Id.IndexOf(id, StringComparison.CurrentCultureIgnoreCase) >= 0)
        return true;

      if(ServerInfo.ContactName != null && ServerInfo.ContactName.IndexOf(id, StringComparison.CurrentCultureIgnoreCase) >= 0)
        return true;

      if(ServerInfo.ComputerName != null && ServerInfo.ComputerName.IndexOf(id, StringComparison.CurrentCultureIgnoreCase) >= 0)
        return true;
      return false;
    }

    private bool m_isSearchResult;
    private DataErrorInfoProxy m_editObject;

    public bool IsSearchResult
    {
      get { return m_isSearchResult; }
      set
      {
        m_isSearchResult = value;
        OnPropertyChanged("IsSearchResult");
      }
    }

    public override string ToString()
    {
      return ServerInfo.Id;
    }

    public DataErrorInfoProxy EditObject
    {
      get { return m_editObject; }
      set
      {
        m_editObject = value;
        OnPropertyChanged("EditObject");
      }
    }
  }
}
