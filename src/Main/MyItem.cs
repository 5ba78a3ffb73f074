/*
 * Represents a stored item: a display name, a numeric type from the four TYPE constants and a
 * payload. The three constructors build an item from fresh data with a derived name, from values
 * already in memory, or from database bytes. Text and path types are decoded from UTF-8, while
 * shape data stays a byte array. GetCopy goes through the in-memory constructor, so the copy
 * refers to the same data object.
 */
using System;
using System.IO;
using System.Text;
using Zalvania.Util;

namespace Zalvania.Main {
    public class MyItem {
        public const int TYPE_PASTE_TEXT = 1;
        public const int TYPE_PASTE_SHAPE = 2;
        public const int TYPE_PASTE_PATH_IMAGE = 3;
        public const int TYPE_OPEN_PATH = 4;

        private string name;
        private int type;
        private object data;

        public string Name {
            get { return name; }
            set { name = value; }
        }
        public int Type {
            get { return type; }
            set { type = value; }
        }
        public object Data {
            get { return data; }
            set { data = value; }
        }

        public MyItem(object data0, int type0) {
            this.data = data0;
            this.type = type0;

            if (Type == TYPE_PASTE_TEXT) {
                // Line breaks are stripped after GetLeft, so a multi-line snippet is shown as a
                // single line.
                this.name = data0.ToString().Trim().GetLeft(40).Replace("\r", "").Replace("\n", "");
            } else if (Type == TYPE_PASTE_SHAPE) {
                this.name = "Shape Object";
            } else if (Type == TYPE_PASTE_PATH_IMAGE) {
                // Path types are named by file name only, so C:\docs\a.png gives a.png, and a path
                // ending in a separator gives an empty name.
                this.name = Path.GetFileName(this.data.ToString());
            } else if (Type == TYPE_OPEN_PATH) {
                this.name = Path.GetFileName(this.data.ToString());
            } else {
                this.name = "unknown";
            }
        }

        public MyItem(string name0, object data0, int type0) {
            this.name = name0;
            this.data = data0;
            this.type = type0;
        }

        /// <summary>
        /// The int-before-object parameter order selects this decoding overload, and swapping the
        /// last two arguments calls the in-memory constructor instead. Each cast throws if data0 is
        /// not a byte array, and an unknown type discards the data as null.
        /// </summary>
        public MyItem(string name0, int type0, object data0) {
            this.name = name0;
            this.type = type0;
            if (Type == TYPE_PASTE_TEXT) { // for save at String Type
                this.data = Encoding.UTF8.GetString((byte[])data0);
            } else if (Type == TYPE_PASTE_SHAPE) { // for save at Native Type
                this.data = (byte[])data0;
            } else if (Type == TYPE_PASTE_PATH_IMAGE) { // for save at String Type
                this.data = Encoding.UTF8.GetString((byte[])data0);
            } else if (Type == TYPE_OPEN_PATH) { // for save at String Type
                this.data = Encoding.UTF8.GetString((byte[])data0);
            } else {
                this.data = null;
            }
        }

        public MyItem GetCopy() {
            return new MyItem(Name, Data, Type);
        }

        public override string ToString() {
            return name;
        }
    }
}
