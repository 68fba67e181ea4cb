/*
 * Builds a small JSON value tree. Each node holds one JsonType and only the storage that type
 * uses: arrays are an int-keyed dictionary plus a separate count, and objects are a string-keyed
 * dictionary. Nodes are built through constructors, Add methods and indexers, and read back with
 * converters that also parse numeric strings. JsonEncode serializes the tree by recursion. Array
 * members need an ARRAY node and object members an OBJECT node, because only the matching
 * dictionary is created.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

namespace SellCheckJson
{
    public class JsonData
    {
        /// <summary>
        /// Array length. Array keys are kept contiguous from 0 to _Count-1. AddToDictionary also
        /// increments it, but Count reports objectData.Count for objects.
        /// </summary>
        int _Count = 0;
        public JsonType type;

        //array
        Dictionary<int, JsonData> arrayData;

        //obj
        Dictionary<string, JsonData> objectData;
        
        bool boolValue = false;
        double doubleValue = 0;
        string stringValue;

        /// <summary>
        /// Only ARRAY and OBJECT get backing storage. Scalar nodes keep their value in the fields
        /// set by SetString, SetNumber and SetBool, which default to null, 0 and false.
        /// </summary>
        public JsonData(JsonType jsonType)
        {
            type = jsonType;
            switch (type)
            {
                case JsonType.ARRAY:
                    arrayData = new Dictionary<int, JsonData> ();
                    break;
                case JsonType.OBJECT:
                    objectData = new Dictionary<string, JsonData> ();
                    break;               
                default:
                    break;
            }
        }

        /// <summary>
        /// A null dictionary gives an empty object; each value becomes a STRING child.
        /// </summary>
        public JsonData (Dictionary<string,string> dict) {
            type = JsonType.OBJECT;
            objectData = new Dictionary<string, JsonData> ();
            if (dict == null) {
                return;
            }
            foreach (string key in dict.Keys) {
                this[key] = new JsonData(dict[key]);
            }

        }

        /// <summary>
        /// Each float becomes a NUMBER child stored as a double.
        /// </summary>
        public JsonData (Dictionary<string ,float> dict) {
            type = JsonType.OBJECT;
            objectData = new Dictionary<string, JsonData> ();
            if (dict == null) {
                return;
            }
            foreach (string key in dict.Keys) {
                this[key] = new JsonData(dict[key]);
            }

        }


        public JsonData(string str) {
            type = JsonType.STRING;
            SetString(str);
        }

        public JsonData(float number) {
            type = JsonType.NUMBER;
            SetNumber(number);
        }

        public JsonData(bool b) {
            type = JsonType.BOOL ;
            SetBool(b);
        }


        public string JsonEncode() {
            return _JsonEncode(this);
        }


        /// <summary>
        /// Puts each element or pair on its own line. The object branch adds ",\n" after every
        /// pair, then trims the final two characters and adds "\n" when there is at least one key.
        /// Example: {a:1, b:"x"} encodes as {\n"a":1,\n"b":"x"\n}\n.
        /// </summary>
        string _JsonEncode(JsonData jd) {
            string ret = string.Empty;
            if (jd.type == JsonType.ARRAY) {
                ret += "[\n";
                for (int i = 0; i < jd.Count; i++) {
                    ret += _JsonEncode(jd[i]);
                    if (i != jd.Count - 1) {
                        ret += ",\n";
                    }else{
                        ret += "\n";
                    }
                }
                ret += "]\n";
            }else if (jd.type == JsonType.OBJECT ) {
                ret += "{\n";
                foreach (string key in jd.objectData.Keys) {
                    // Escapes only backslash, newline and quote. Backslash is escaped first so
                    // that the backslashes added later are not doubled again.
                    ret += "\"" + key.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"") + "\":";
                    ret += _JsonEncode(jd[key]);
                    ret += ",\n";
                }
                if(jd.objectData.Keys.Count > 0){
                    ret = ret.Substring(0,ret.Length - 2) + "\n";
                }
                ret += "}\n";
            }else if (jd.type == JsonType.STRING ) {
                ret += "\"" + (jd.stringValue ?? string.Empty).Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"") + "\"";
            }else if (jd.type == JsonType.NUMBER ) {
                // Invariant culture keeps '.' as the decimal separator whatever the device locale
                // is.
                ret += jd.doubleValue.ToString(CultureInfo.InvariantCulture);
            }else if (jd.type == JsonType.BOOL) {
                if (jd.boolValue) {
                    ret += "true";
                }
                else
                    ret += "false";
            }
            // A node of any type not handled above encodes as an empty string.
            return ret;
        }

        public int Count {
            get {
                return type == JsonType.OBJECT ? objectData.Count : _Count;
            }
        }



        /// <summary>
        /// Appends under key _Count, so the keys stay contiguous.
        /// </summary>
        public void AddToArray(JsonData jsonData) {
            arrayData.Add(_Count, jsonData);
            _Count++;
        }

        /* Remove object using its index, and shift remaining objects */
        public void RemoveObjectAtIndex(int inx) {
            // Shifts each later element one slot left, then removes the duplicate left in the last
            // key. Example: three elements, index 0 removed: slot 1 moves to 0, slot 2 moves to 1,
            // key 2 is deleted, and the count becomes 2.
            for (int i = inx; i < _Count - 1; i++) {
                arrayData[i] = arrayData[i+1];
            }
            arrayData.Remove(_Count-1);
            _Count--;
        }

        /* Move object's inx from a position to another, and shift remaining objects */
        public void MoveObject(int fromInx, int toInx)
        {
            // The element is saved before the shifts overwrite its slot, and toInx is clamped to 0
            // through _Count-1. Example: [a,b,c] moved from 0 to 2 shifts to [b,c,c], then slot 2
            // gets a, giving [b,c,a].
            JsonData obj = arrayData[fromInx];

            //Check toInx size
            if (toInx > _Count - 1) { toInx = _Count - 1; } else if (toInx < 0) { toInx = 0; }

            if (toInx > fromInx)
            {
                //if moving right
                for (int i = fromInx; i < toInx; i++)
                { arrayData[i] = arrayData[i + 1]; }
            }
            else if (toInx < fromInx)
            {
                //if moving left
                for (int i = fromInx; i > toInx; i--)
                { arrayData[i] = arrayData[i - 1]; }
            }

            arrayData[toInx] = obj;
        }

        /* Removes a pair using its key */
        public void RemoveKey(string key) {
            objectData.Remove(key);
        }

        public void RemoveAllKeys() {
            objectData.Clear();
        }

        /* Remove last object */
        public void RemoveLastObject()
        {
            // An empty array is left unchanged.
            if (_Count > 0) {
                _Count--;
                arrayData.Remove(_Count);
            }
        }


        /// <summary>
        /// Throws on a duplicate key because it uses Dictionary.Add, unlike the string indexer,
        /// which overwrites.
        /// </summary>
        public void AddToDictionary(string key, JsonData jsonData) {
            
            objectData.Add(key, jsonData);
            _Count ++;
        }

        public void SetNumber(double f){
            doubleValue = f;
        }

        public void SetString(string s)
        {
            stringValue = s;
        }

        public void SetBool(bool b){
            boolValue = b;
        }

        public bool Contains(string key){
            if(type == JsonType.OBJECT)
                return objectData.ContainsKey(key);
            else
                throw new Exception("Value is not an object");
        }

        /// <summary>
        /// Numbers are truncated toward zero, so 2.9 gives 2. Strings go through int.Parse with the
        /// current culture, which throws on text such as "2.5".
        /// </summary>
        public int ToInt() {
            if(type == JsonType.NUMBER)
                return (int)doubleValue;
            else if (type == JsonType.STRING)
                return int.Parse(stringValue);
            else
                throw new Exception("Value is not a number");
        }

        public ArrayList keys
        {
            get
            {
                // Returns a copy of the key list for objects, and null for any other type.
                if(type == JsonType.OBJECT){
                    ArrayList keys = new ArrayList();
                    foreach (string key in objectData.Keys) { keys.Add(key); }
                    return keys;
                }
                return null;
            }          
        }


        public override string ToString() {
            if (type == JsonType.STRING) {
                return stringValue;
            } else if (type == JsonType.NUMBER) {
                // Whole numbers print without a fraction, so 3.0 gives "3"; other values use
                // double's default formatting.
                if ((int)doubleValue == doubleValue) {
                    return ((int)doubleValue)+string.Empty;
                }
                else{
                    return doubleValue+string.Empty;
                }
            }else if (type == JsonType.ARRAY) {
                return "JsonData(Array)[" + Count + "]";
            }else if (type == JsonType.OBJECT) {
                return "JsonData(Object)[" + Count + "]";
            }
            
            return base.ToString();
        }

        public float ToFloat() {
            if(type == JsonType.NUMBER)
                return (float)doubleValue;
            else if (type == JsonType.STRING)
                return float.Parse(stringValue, CultureInfo.InvariantCulture);
            else
                throw new Exception("Value is not a number");
        }

        public double ToDouble() {
            if(type == JsonType.NUMBER)
                return doubleValue;
            else if (type == JsonType.STRING)
                return double.Parse(stringValue, CultureInfo.InvariantCulture);
            else
                throw new Exception("Value is not a number");
        }

        public bool ToBool() {
            if(type == JsonType.BOOL)
                return boolValue;

            throw new Exception("Value is not a bool");
        }

        public JsonData this[int inx]
        {
            get
            {

                if (type == JsonType.ARRAY) {
                    return arrayData[ inx];
                }else{
                    throw new Exception("Value is not an array");
                }
            }
            set
            {
                // Replaces only indexes below Count, so the array cannot grow here; use AddToArray
                // for that.
                if (type == JsonType.ARRAY) {
                    if (inx < Count) {
                        if (!arrayData.ContainsKey(inx)) {
                            arrayData.Add(inx, value);
                        }else{
                            arrayData[inx] = value;
                        }
                    }
                    else throw new System.Exception("Index " + inx + " is out of bounds");
                }
                else throw new Exception("Value is not an array");
                
            }
        }

        public JsonData this[string key]         {
            get
            {
                // A missing key returns null instead of throwing, so check the result before
                // indexing it again. The setter adds or overwrites.
                if (type == JsonType.OBJECT) {
                    try{
                        return objectData[key];
                    }catch{
                        return null;
                    }
                }else{
                    throw new Exception("Value is not an object");
                }
            }
            set
            {
                if (type == JsonType.OBJECT) {
                    objectData[key] = value;
                } else {
                    throw new Exception("Value is not an object");
                }
                
            }
        }

    }

}
