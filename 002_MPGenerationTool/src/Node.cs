/*
 * Represents one entry of the UI tree: each Node holds a display name, a kind, an arbitrary
 * backing object and its own child nodes, so the tree is built recursively through ChildList. Only
 * Name raises PropertyChanged, so a bound view refreshes on renames but not when Type, ObjPointer,
 * TabItem or IsSelected change. IsSelected starts false and can only be switched on through
 * SetIsSelected.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MPGenerationTool
{
    public class Node : INotifyPropertyChanged
    {
        // This structure defines the node used in the tree in the UI.
        private string _name;
        public ObservableCollection<Node> ChildList
        {
            get;
            set;
        }
        /// <summary>
        /// Untyped link to whatever object this node stands for; callers must cast it back
        /// themselves.
        /// </summary>
        private object _objPointer;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // A set made while the name is still null only stores the value; both constructors
                // start it as an empty string, so later sets also notify bound views.
                if (_name == null)
                    _name = value;
                else
                {
                    _name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        public object ObjPointer
        {
            get
            {
                return _objPointer;
            }
            set
            {
                _objPointer = value;
            }
        }

        public ClosableTabItem TabItem
        {
            get;
            set;
        }
        private NodeType _type;
        public NodeType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public bool IsSelected
        {
            get;
            private set;
        }

        public Node()
        {
            ChildList = new ObservableCollection<Node>();
            _objPointer = null;
            _name = string.Empty;
            _type = NodeType.None;
            TabItem = null;
            IsSelected = false;
        }

        public Node(object obj, NodeType type)
        {
            ChildList = new ObservableCollection<Node>();
            _objPointer = obj;
            _name = string.Empty;
            _type = type;
            IsSelected = false;
        }

        public void SetIsSelected()
        {
            IsSelected = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string strvar)
        {
            // Checking for null first avoids invoking an event with no subscribers, which would
            // throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(strvar));
        }
    }
}
