/*
 * Keeps an in-memory tree of tagged nodes; each node holds a name, a raw attribute string, a text
 * value and an ordered list of children. Lookups by child name compare upper-cased names, so
 * "width" finds "Width", and they act only on the first match. Values are always stored as
 * strings: the int and IntPtr helpers convert them on set and get, and the getters report a failed
 * parse by returning false. Disposing a node disposes its whole subtree and empties every children
 * list in it.
 */
using System;
using System.Collections.Generic;

	public class xml_node : IDisposable
	{
	    // tree structure informations:
	    public xml_node parent;
	    /// <summary>
	    /// The reference is readonly, but the list itself can change, and callers add to it
	    /// directly.
	    /// </summary>
	    public readonly List<xml_node> children = new List<xml_node>();

	    // node tag informations:
	    public string name;                  // the name of the node
	    public string attributes;            // if node is a tag...
	    public string value;                 // if node is a valued tag

            // manipulation functions:

        public xml_node( xml_node _parent            // parent node
                       , string _name                // node name
                       , string _attrs               // node attributes
                       , string _value)              // node value
            {
            // Only stores the parent link; the constructor does not add the node to the parent's
            // children.
            parent = _parent;
            name = _name;
            attributes = _attrs;
            value = _value;
            }
    
    private void ReleaseChildren()
    {
            // delete children
		for (int i = 0; i < children.Count; ++i)
		{
			// Each child's Dispose releases its own children first, so the whole subtree is
			// emptied depth-first.
			if (children[i]!=null) children[i].Dispose();
		}

		children.Clear();
    }

    // functions for easy and safe xml tree usage:
    public bool XmlIsChildExist(string tag)
    {
		for (int i = 0; i < children.Count; ++i)
		{
            if (children[i].name.ToUpper()==tag.ToUpper())
				return true;
		}

        return false;
    }

    /// <summary>
    /// For example, value "12" gives 12 and true; "abc" or "" makes Convert throw, which is caught,
    /// so the method returns false and leaves *ivalue unchanged.
    /// </summary>
    public unsafe bool XmlGetIntValue(int* ivalue)
    {
        try{
            *ivalue=Convert.ToInt32(value);
        }catch(Exception){
            return false;
        }
        return true;
    }
    public unsafe void XmlSetIntValue(int* ivalue)
    {
        value=(*ivalue).ToString();
    }
    /// <summary>
    /// Parses the decimal long written by XmlSetIntPtrValue; in a 32-bit process a number outside
    /// the int range makes the IntPtr constructor throw, and the method returns false.
    /// </summary>
    public unsafe bool XmlGetIntPtrValue(IntPtr* ip)
    {
        try{
		*ip=new IntPtr(Convert.ToInt64(value));
        }catch(Exception){
            return false;
        }
        return true;
    }
    public unsafe void XmlSetIntPtrValue(IntPtr ip)
    {
	    value=((long)ip).ToString();
    }

    public void XmlAddTag(string tag)
    {
	children.Add(new xml_node(this, tag, "", ""));
    }
    /// <summary>
    /// Pass null as node to test only whether the tag exists; otherwise *node receives the first
    /// match.
    /// </summary>
    public unsafe bool XmlGetChildByName(xml_node* node, string tag) // node* can be null!
    {
		for (int i = 0; i < children.Count; ++i)
		{
            if (children[i].name.ToUpper()==tag.ToUpper())
			{
      				if (node!=null) *node=children[i];
				return true;
			}
		}

        return false;
    }
    /// <summary>
    /// Removes only the first matching child, after disposing its subtree; the method returns
    /// without error if no child matches.
    /// </summary>
    public void XmlRemoveChildByName(string tag)
    {
	for (int i = 0; i < children.Count; ++i)
	{
            if (children[i].name.ToUpper()==tag.ToUpper())
		{
			//delete child
			if (children[i] != null){
				children[i].Dispose();
			}
			children.RemoveAt(i);
			return;
		}
	}

    }

    public void XmlSetChildValueByName(string tag, string value, bool keepprevious)
    {
	for (int i = 0; i < children.Count; ++i)
	{
            if (children[i].name.ToUpper()==tag.ToUpper())
			{
                // With keepprevious, an existing child is left as it is, but a missing child is
                // still created with the given value.
                if (keepprevious) return;
				children[i].value=value;
				return;
			}
	}

            // node member not exist, has to be create it...
            xml_node theChild=new xml_node(this, tag, "", value);
		children.Add(theChild);
    }

    public void XmlSetChildValueByName(string tag, int value, bool keepprevious)
    {
	for (int i = 0; i < children.Count; ++i)
	{
            if (children[i].name.ToUpper()==tag.ToUpper())
			{
                if (keepprevious) return;
				children[i].value=value.ToString();
				return;
			}
	}

            // node member not exist, has to be create it...
            xml_node theChild=new xml_node(this, tag, "", value.ToString());
		children.Add(theChild);
    }

    /// <summary>
    /// Always overwrites the first match, or creates the child if it is missing.
    /// </summary>
    public void XmlSetChildValueByName(string tag, int value)
    {
	for (int i = 0; i < children.Count; ++i)
	{
            if (children[i].name.ToUpper()==tag.ToUpper())
			{
				children[i].value=value.ToString();
				return;
			}
	}

            // node member not exist, has to be create it...
            xml_node theChild=new xml_node(this, tag, "", value.ToString());
		children.Add(theChild);
    }

    public int DangerousGetSize(){
        // Estimates 2 bytes per UTF-16 char plus 16 bytes per node, summed over the subtree. For
        // example, name "Width", attributes "" and value "640" give 2*8+16 = 32. All three strings
        // must be non-null.
        Int32 result = 2 * (name.Length + attributes.Length + value.Length) + sizeof(UInt64) + sizeof(UInt64);
	
		for (int i = 0; i < children.Count; ++i)
		{
			result += children[i].DangerousGetSize();
		}
        return result;
    }

    protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                {
                ReleaseChildren();
                }
        }
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	}
