/*
 * Writes an xml_node tree as tab-indented text and reads such text back into a tree. The writer
 * puts out each node as an open tag with attributes, then its value, then its children one tab
 * deeper, then a close tag. The reader scans the text tag by tag and keeps a current open node: it
 * adds new nodes under that node and moves up to the parent at each closing tag. Besides the forms
 * the writer produces, the reader takes self-closing tags and '?' declaration tags.
 */
using System;
using System.IO;

    public class xml_parser{
    // storing into a stream:
    // should be only called on the xml root node...
    public static void write_xmltree_into_file(StreamWriter sw,  xml_node node,  string tabs)
    {
        // A null writer or a null node writes nothing.
        if (sw == null || node == null) return;

        sw.Write(tabs+"<"+node.name);
        if (node.attributes!="") sw.Write(" "+node.attributes);
        sw.Write(">"+node.value);
        // A leaf stays on one line, as in <Width>640</Width>; a node with children breaks after
        // its value and puts its close tag at its own indentation.
        if (node.children.Count != 0) sw.Write("\n");

        for (int i=0; i<node.children.Count;i++){
            write_xmltree_into_file(sw, node.children[i],tabs+"\t");
        }

        if (node.children.Count != 0)  sw.Write(tabs);
        sw.Write("</"+node.name+">\n");
    }

    // reading from a stream, the twin of write_xmltree_into_file:
    // returns the root node, or null when the stream holds no tag
    public static unsafe xml_node read_xmltree_from_file(StreamReader sr)
    {
        xml_node root = null, current = null;
        string tag = "", name = "", attributes = "", text = "";

        // Skips any leading text, up to and including the first '<'.
        read_value(sr, &text);
        while (sr.Peek() >= 0)
        {
            // read_value has consumed the '<', the tag runs up to the next '>'
            tag = "<";
            // Reads up to and including '>'; if the stream ends first, the tag is left unfinished.
            do tag += (char)sr.Read(); while (sr.Peek() >= 0 && tag[tag.Length - 1] != '>');
            // Checked before interpret_tag strips the '?', which it reports as 0, the same code as
            // a self-closing tag.
            bool declaration = tag[1] == '?';
            attributes = "";
            int kind = interpret_tag(&tag, &name, &attributes);
            // Collects the text after this tag up to the next '<'; for <Width>640</Width> this
            // yields "640" for Width.
            read_value(sr, &text);

            // Declarations create no node and leave current unchanged.
            if (declaration) continue;
            if (kind == 2)
            {
                if (current != null) current = current.parent;
                continue;
            }
            // Only opening tags keep the text as their value. Self-closing tags get "" and do not
            // become current, so the nodes that follow go under the same parent.
            xml_node node = new xml_node(current, name, attributes, kind == 1 ? text : "");
            if (current == null) root = node; else current.children.Add(node);
            if (kind == 1) current = node;
        }
        return root;
    }

    // the parser itself:
    private static  unsafe int interpret_tag(string* xml_tag, string* name, string* attributes)
    {
        // Return codes: 1 for an opening tag, 2 for a closing tag, 0 for a tag ending in '/' or
        // '?'.
        int node_opening = 1;

        // remove first :
        if ((*xml_tag)[0]=='<') *xml_tag=(*xml_tag).Substring(1);
        if ((*xml_tag)[0]=='?') *xml_tag=(*xml_tag).Substring(1);
        if ((*xml_tag)[0]=='/') {
            *xml_tag=(*xml_tag).Substring(1);
            node_opening = 2;
        }

            //trim ending:
        if ((*xml_tag)[(*xml_tag).Length - 1] == '>')
        {
            *xml_tag = (*xml_tag).Substring(0, (*xml_tag).Length - 1);
        }
        if ((*xml_tag)[(*xml_tag).Length - 1] == '?' || (*xml_tag)[(*xml_tag).Length - 1] == '/')
        {
            *xml_tag = (*xml_tag).Substring(0, (*xml_tag).Length - 1);
            node_opening = 0;
        }

        Int32 xcp;
        *name = *xml_tag;

            //find end of node_name in xml_tag to read attributes:
            string tag_name = "";
        for (xcp = 0; xcp < (*name).Length; xcp++)
        {
            // Leading spaces are skipped; the name ends at the first space after a non-space char,
            // and the rest becomes attributes. For example, "Node a=\"1\"" gives name "Node" and
            // attributes "a=\"1\"".
            if ((*name)[xcp] != ' ') tag_name += (*name)[xcp];

            if ((*name)[xcp] == ' ' && tag_name.Length != 0)
            {
                *attributes = (*name).Substring(xcp + 1);
                *name = tag_name;
                break;
            }
        }

        return node_opening;
    }

    /// <summary>
    /// Drops tabs, CR and LF but keeps spaces, and returns after consuming '&lt;' or at the end of
    /// the stream.
    /// </summary>
    private static  unsafe void read_value(StreamReader xml, string* value)
    {
        *value = "";
        char tmp;
        while(xml.Peek()>=0){
            tmp=(char)xml.Read();
            if (tmp!='<' && tmp!='\t' && tmp!='\n' && tmp!='\r'){
                *value += tmp;
            }else if(tmp=='<'){
                return;   
            }
        }
        return;
    }
    }
