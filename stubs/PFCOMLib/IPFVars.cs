// Stand-in for Pageflex's COM type library PFCOMLib: the variable collection interface that
// Pageflex hands to the plug-in, and a collection over an ordered list of name/value pairs that
// does the host's part.
using System.Collections.Generic;

namespace PFCOMLib
{
    public interface IPFVars
    {
        bool MoveFirst();
        bool MoveNext();
        bool GetVariable(ref string name, ref int type, ref bool isPath, ref string value);
        string LookUpValue(string name);
    }

    public class PFVars : List<KeyValuePair<string, string>>, IPFVars
    {
        private int current;

        public void Add(string name, string value)
        {
            Add(new KeyValuePair<string, string>(name, value));
        }

        public bool MoveFirst()
        {
            current = 0;
            return current < Count;
        }

        public bool MoveNext()
        {
            current++;
            return current < Count;
        }

        public bool GetVariable(ref string name, ref int type, ref bool isPath, ref string value)
        {
            if (current >= Count)
                return false;
            name = this[current].Key;
            value = this[current].Value;
            return true;
        }

        public string LookUpValue(string name)
        {
            foreach (KeyValuePair<string, string> pair in this)
            {
                if (pair.Key == name)
                    return pair.Value;
            }
            return "";
        }
    }
}
