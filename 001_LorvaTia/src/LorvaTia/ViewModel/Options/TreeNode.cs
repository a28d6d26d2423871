/*
 * Node of an options tree that raises change notifications for its name, selection, expansion and
 * parent state. It can carry a UserControl whose DataContext is a DialogWindowVM. Its recursive
 * methods visit the children before the node itself. They push an owner window or owner view model
 * into each control's view model, find the first node, depth-first, whose control has an exact
 * type, or end editing and save each control's edit object.
 */
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using TorbeRo.Shared.DynamicProxies;

namespace LorvaTia.ViewModel.Options
{
  [Obfuscation]
  public class TreeNode : INotifyPropertyChanged
  {
    private string m_displayName;
    private bool m_isSelected;
    private bool m_isExpanded;
    private bool m_alwaysExpanded;
    private bool m_hasParent;
    private TreeNode[] m_nodes;

    public string Name { get; set; }
    public string DisplayName
    {
      get { return m_displayName; }
      set
      {
        m_displayName = value;
        OnPropertyChanged("DisplayName");
      }
    }
    public object Image { get; set; }
    public System.Windows.Controls.UserControl Control { get; set; }
    
    public bool IsSelected
    {
      get { return m_isSelected; }
      set
      {
        if (m_isSelected != value)
        {
          m_isSelected = value;
          OnPropertyChanged("IsSelected");
        }
      }
    }

    public bool IsExpanded
    {
      get { return m_isExpanded; }
      set
      {
        // Once AlwaysExpanded is on, collapse requests are dropped, so the node stays open.
        if (m_alwaysExpanded)
          return;
        if (m_isExpanded != value)
        {
          m_isExpanded = value;
          OnPropertyChanged("IsExpanded");
        }
      }
    }

    public bool AlwaysExpanded
    {
      get { return m_alwaysExpanded; }
      set
      {
        // Expands before setting the flag, because IsExpanded ignores writes while the flag is
        // set. In the reverse order, a collapsed node would stay collapsed.
        if(value)
          IsExpanded = true;
        m_alwaysExpanded = value;
      }
    }

    public bool HasParent
    {
      get { return m_hasParent; }
      set
      {
        m_hasParent = value;
        OnPropertyChanged("HasParent");
      }
    }

    public System.Collections.Generic.IEnumerable<TreeNode> Nodes
    {
      get { return m_nodes; }
      // Copies the sequence into an array once, so later changes to the source aren't seen.
      set { m_nodes = value.ToArray(); }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
      // Copies the handler to a local so that a concurrent unsubscribe can't null it between the
      // check and the call.
      var handler = PropertyChanged;
      if(handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));
    }

    public void SetControlOwnerWindowVM(DialogWindowVM ownerWindowVM)
    {
      if(Nodes != null)
      {
        foreach(TreeNode treeNode in Nodes)
        {
          treeNode.SetControlOwnerWindowVM(ownerWindowVM);
        }
      }
      if(Control == null)
        return;
      ((DialogWindowVM)Control.DataContext).OwnerWindowVM = ownerWindowVM;
    }

    public void SetControlOwnerWindow(Window ownerWindow)
    {
      if(Nodes != null)
      {
        foreach(TreeNode treeNode in Nodes)
        {
          treeNode.SetControlOwnerWindow(ownerWindow);
        }
      }
      if(Control == null)
        return;
      ((DialogWindowVM)Control.DataContext).OwnerWindow = ownerWindow;
    }

    public TreeNode GetNodeWithControlType(System.Type typeOfControl)
    {
      if(Nodes != null)
      {
        foreach(TreeNode treeNode in Nodes)
        {
          var result = treeNode.GetNodeWithControlType(typeOfControl);
          if(result != null)
            return result;
        }
      }

      if(Control == null)
        return null;
      // Requires an exact type match, so a subclass of typeOfControl doesn't count. A match in any
      // child wins over this node's.
      if(Control.GetType() == typeOfControl)
        return this;
      return null;
    }

    public void EndEditAndSave()
    {
      if(Nodes != null)
      {
        foreach(TreeNode treeNode in Nodes)
        {
          treeNode.EndEditAndSave();
        }
      }

      if(Control == null)
        return;
      var editObject = ((DialogWindowVM)Control.DataContext).EditObject;
      // Controls whose view model has no edit object are skipped. Otherwise the edit is committed
      // before the proxied settings object is saved.
      if(editObject == null)
      {
        return;
      }
      editObject.EndEdit();
      ((IProxySettings)((DialogWindowVM)Control.DataContext).EditObject.ProxiedObject).Save();
    }
  }
}
