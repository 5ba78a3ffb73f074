using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using Zalvania.Forms;
using Zalvania.IO;
using Zalvania.Main;
using Zalvania.Util;

namespace Zalvania.Tests {
    /// <summary>The rules that the jobs rest on, grouped by the part that holds them.</summary>
    public class RuleTests {
        [Fact]
        public void SchemaUpdatesFrom000To001AndRefusesAnUnknownVersion() {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Ui.NewFolder());
            SQLiteDao.setConnection();
            Assert.Equal("000", SQLiteDao.GetDbVersion());
            SQLiteDao.dbUpdateCheck();
            Assert.Equal("001", SQLiteDao.GetDbVersion());

            var groups = new ReadTable();
            groups.Set("groupNo", 0);
            groups.Set("groupName", "Only");
            groups.Push();
            var items = new ReadTable();
            items.Set("groupNo", 0);
            items.Set("memberNo", 0);
            items.Set("itemName", "note");
            items.Set("itemType", MyItem.TYPE_PASTE_TEXT);
            items.Set("itemData", "héllo");
            items.Push();
            var keys = new ReadTable();
            keys.Set("modKey", (int)Keys.Control);
            keys.Set("mainKey", (int)Keys.F1);
            keys.Set("itemName", "note");
            keys.Set("itemType", MyItem.TYPE_PASTE_TEXT);
            keys.Set("itemData", "bound");
            keys.Push();
            SQLiteDao.SaveData(groups, items, keys);
            Assert.Equal("Only", SQLiteDao.GetGroupData().GetString(0, "groupName"));
            ReadTable stored = SQLiteDao.GetItemData();
            Assert.Equal("héllo", new MyItem(stored.GetString(0, "itemName"), stored.GetInt(0, "itemType"), stored.Get(0, "itemData")).Data);
            ReadTable bound = SQLiteDao.GetItemKeyData();
            Assert.Equal((int)Keys.F1, bound.GetInt(0, "mainKey"));

            SQLiteDao.UpdateDb("update dbinfo set infoValue = '002'");
            Assert.Equal("DB update error", Assert.Throws<Exception>(() => SQLiteDao.dbUpdateCheck()).Message);
        }

        [Fact]
        public void ItemNamesAndStoredBytesFollowTheType() {
            string text = " \r\n" + new string('a', 38) + "\r\nbcdef";
            Assert.Equal(new string('a', 38), new MyItem(text, MyItem.TYPE_PASTE_TEXT).Name);
            Assert.Equal("shot.png", new MyItem("/x/capt/shot.png", MyItem.TYPE_PASTE_PATH_IMAGE).Name);
            Assert.Equal("doc.txt", new MyItem("/x/doc.txt", MyItem.TYPE_OPEN_PATH).Name);
            Assert.Equal("Shape Object", new MyItem(new byte[] { 1 }, MyItem.TYPE_PASTE_SHAPE).Name);
            Assert.Equal("unknown", new MyItem("x", 9).Name);

            byte[] utf8 = Encoding.UTF8.GetBytes("ü/ß");
            foreach (int type in new[] { MyItem.TYPE_PASTE_TEXT, MyItem.TYPE_PASTE_PATH_IMAGE, MyItem.TYPE_OPEN_PATH }) {
                Assert.Equal("ü/ß", new MyItem("n", type, utf8).Data);
            }
            Assert.Same(utf8, new MyItem("n", MyItem.TYPE_PASTE_SHAPE, utf8).Data);
            Assert.Null(new MyItem("n", 9, utf8).Data);
        }

        [Fact]
        public void ClipboardIgnoresLongTextQuickRepeatsAndOwnPastesAndKeepsAHundredItems() {
            using (var app = new App()) {
                Ui.Run(() => {
                    // Mono cannot read a long selection from another client (INCR), so the
                    // length rule is fed from this process.
                    Clipboard.SetText(new string('x', 10001));
                    app.NotifyClipboard();
                    Assert.Empty(app.Names(0));
                    Ui.Wait(600);
                    Clipboard.SetText(new string('y', 10000));
                    app.NotifyClipboard();
                    Assert.Single(app.Names(0));
                    Ui.Wait(600);
                    Ui.Sh("xsel", "--clipboard --input", "quick one");
                    Assert.True(Ui.Pump(() => app.List(0).Items.Count == 2));
                    Ui.Sh("xsel", "--clipboard --input", "quick two");
                    Ui.Wait(400);
                    Assert.Equal("quick one", app.Names(0)[0]);

                    app.Select(0, 0);
                    app.Key(Keys.Return);
                    Ui.Wait(1500);
                    Assert.Equal("quick one", Ui.Clip());
                    Assert.Equal(2, app.List(0).Items.Count);

                    for (int i = 0; i < 100; i++) {
                        app.Add(new MyItem("item " + i, MyItem.TYPE_PASTE_TEXT));
                    }
                    Assert.Equal(100, app.List(0).Items.Count);
                    Assert.Equal("item 99", app.Names(0)[0]);
                    Assert.Equal("item 0", app.Names(0)[99]);
                });
            }
        }

        [Fact]
        public void CopiedFilesAndOfficeShapesBecomePathAndShapeItems() {
            using (var app = new App()) {
                Ui.Run(() => {
                    var files = new StringCollection();
                    files.Add("/home/user/report.pdf");
                    files.Add("/home/user/other.pdf");
                    Clipboard.SetFileDropList(files);
                    app.NotifyClipboard();
                    var item = (MyItem)app.List(0).Items[0];
                    Assert.Equal(new object[] { "report.pdf", MyItem.TYPE_OPEN_PATH, "/home/user/report.pdf" },
                        new[] { item.Name, item.Type, item.Data });

                    Ui.Wait(600);
                    Clipboard.SetData("Art::GVML ClipFormat", new MemoryStream(new byte[] { 4, 5, 6 }));
                    app.NotifyClipboard();
                    item = (MyItem)app.List(0).Items[0];
                    Assert.Equal("Shape Object", item.Name);
                    Assert.Equal(new byte[] { 4, 5, 6 }, item.Data);
                });
            }
        }

        [Fact]
        public void FirstGroupCannotBeDeletedAndCancelKeepsAGroup() {
            using (var app = new App()) {
                Ui.Run(() => {
                    bool asked = false;
                    System.Windows.Forms.Timer guard = Ui.Answer<DialogForm>(f => { asked = true; f.Close(); });
                    app.Click("miGroupDelete");
                    guard.Dispose();
                    Assert.False(asked);
                    Assert.Single(app.Groups.Items);
                    Ui.Answer<TextInputForm>(f => ((Button)Ui.Field(f, "btnCancel")).PerformClick());
                    app.Click("miGroupAdd");
                    Assert.Single(app.Groups.Items);
                    Ui.Answer<TextInputForm>(f => ((Button)Ui.Field(f, "btnOk")).PerformClick());
                    app.Click("miGroupAdd");
                    Ui.Answer<DialogForm>(f => ((Button)Ui.Field(f, "btnCancel")).PerformClick());
                    app.Click("miGroupDelete");
                    Assert.Equal(2, app.Groups.Items.Count);
                });
            }
        }

        [Fact]
        public void KeyPairsReplaceTheirItemAndUnboundPairsGiveNull() {
            var items = new KeyedItemCollection();
            var first = new MyItem("a", MyItem.TYPE_PASTE_TEXT);
            var second = new MyItem("b", MyItem.TYPE_PASTE_TEXT);
            items[Keys.Control, Keys.A] = first;
            items[Keys.Alt, Keys.A] = first;
            items[Keys.Control, Keys.A] = second;
            Assert.Equal(2, items.Items.Count);
            Assert.Same(second, items[Keys.Control, Keys.A]);
            Assert.Same(first, items[Keys.Alt, Keys.A]);
            Assert.Null(items[Keys.Shift, Keys.A]);
        }

        [Fact]
        public void ListSelectionSwapAndRemovalStayInBounds() {
            Ui.Run(() => {
                var list = new ListBox();
                list.Items.AddRange(new object[] { "a", "b", "c" });
                list.SelectAt(-5);
                Assert.Equal(0, list.SelectedIndex);
                Assert.False(list.Back());
                list.SelectAt(9);
                Assert.Equal(2, list.SelectedIndex);
                Assert.False(list.Next());
                list.SwapSelectedItem(1);
                Assert.Equal(new object[] { "a", "b", "c" }, list.Items.Cast<object>().ToArray());
                list.SwapSelectedItem(-2);
                Assert.Equal(new object[] { "c", "a", "b" }, list.Items.Cast<object>().ToArray());
                list.SelectLast();
                list.RemoveSelectedItem();
                Assert.Equal(1, list.SelectedIndex);

                var slide = new SlideList();
                slide.Add("x");
                slide.Add("y");
                slide.Add("z");
                slide.SelectNone();
                Assert.Null(slide.SelectedItem);
                Assert.True(slide.Next());
                Assert.False(slide.Back());
                slide.SwapSelectedItem(2);
                Assert.Equal(new object[] { "y", "z", "x" }, slide.Items.ToArray());
                Assert.Equal(2, slide.SelectedIndex);
                Assert.False(slide.Next());
                slide.SwapSelectedItem(1);
                Assert.Equal("x", slide.SelectedItem);
                slide.RemoveSelectedItem();
                Assert.Equal("z", slide.SelectedItem);
                slide.Insert(0, "w");
                Assert.Equal("z", slide.SelectedItem);
                var single = new SlideList();
                single.Add("only");
                single.SelectTop();
                single.RemoveSelectedItem();
                Assert.Equal(-1, single.SelectedIndex);
                Assert.Equal("", ((Label)Ui.Field(single, "lblSelected")).Text);

                var pages = new MultiPageList();
                pages.AddNewPage("p0");
                pages.AddNewPage("p1");
                Assert.Null(pages.BackList);
                Assert.Same(pages.ListBoxes[1], pages.NextList);
                pages.SelectedIndex = 5;
                Assert.Equal(0, pages.SelectedIndex);
                pages.Next();
                pages.Next();
                Assert.Equal(1, pages.SelectedIndex);
                Assert.Null(pages.NextList);
                pages.Back();
                pages.Back();
                Assert.Equal(0, pages.SelectedIndex);
                pages.Next();
                ListBox shown = pages.ActiveList;
                pages.InsertNewPage(0, "p");
                Assert.Same(shown, pages.ActiveList);
            });
        }

        [Fact]
        public void CaptureRectangleCornersStayOnScreenAndTurnIntoPositiveSizes() {
            Size screen = Screen.PrimaryScreen.Bounds.Size;
            var rc = new Rectangle(100, 100, 50, 40);
            RectangleEx.SetStart(ref rc, new Point(80, 0));
            Assert.Equal(new Rectangle(80, 100, 70, 40), rc);
            RectangleEx.SetEnd(ref rc, new Point(30, screen.Height));
            Assert.Equal(new Rectangle(80, 100, -50, 40), rc);
            RectangleEx.Turn(ref rc);
            Assert.Equal(new Rectangle(30, 100, 50, 40), rc);
            RectangleEx.MoveStart(ref rc, -30, 1);
            Assert.Equal(new Rectangle(30, 101, 50, 39), rc);
            rc = new Rectangle(0, 0, screen.Width - 1, 10);
            RectangleEx.MoveEnd(ref rc, 1, 1);
            Assert.Equal(new Rectangle(0, 0, screen.Width - 1, 11), rc);
        }

        [Fact]
        public void HotkeyModifiersMapToRegisterHotKeyValues() {
            var expected = new[] {
                Tuple.Create(Keys.None, 0), Tuple.Create(Keys.Alt, 1), Tuple.Create(Keys.Control, 2),
                Tuple.Create(Keys.Control | Keys.Alt, 3), Tuple.Create(Keys.Shift, 4),
                Tuple.Create(Keys.Shift | Keys.Alt, 5), Tuple.Create(Keys.Shift | Keys.Control, 6),
                Tuple.Create(Keys.Shift | Keys.Control | Keys.Alt, 0),
            };
            foreach (var pair in expected) {
                var hotKey = new HotkeyManager.HotKey(0, pair.Item1, Keys.A, "cmd", IntPtr.Zero);
                Assert.Equal(pair.Item2, typeof(HotkeyManager.HotKey)
                    .GetProperty("ModKeyWin32", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .GetValue(hotKey));
            }
        }

        [Fact]
        public void ConfigShowsKeyTextAndStoresAModifierPressedAloneAsThatModifier() {
            Assert.Equal("Control+S", new FormConfig.ConfigKey("c", Keys.Control, Keys.S, "d").GetKeyStr());
            Assert.Equal("F1", new FormConfig.ConfigKey("c", Keys.None, Keys.F1, "d").GetKeyStr());
            Assert.Equal("Shift", new FormConfig.ConfigKey("c", Keys.Shift, Keys.None, "d").GetKeyStr());
            using (var app = new App()) {
                Ui.Run(() => {
                    var config = new FormConfig();
                    var list = (ListBox)Ui.Field(config, "lstCfgHotKey");
                    var key = (FormConfig.ConfigKey)list.SelectedItem;
                    var pressed = new[] {
                        Tuple.Create(Keys.ShiftKey | Keys.Shift, Keys.Shift),
                        Tuple.Create(Keys.Menu | Keys.Alt, Keys.Alt),
                        Tuple.Create(Keys.ControlKey | Keys.Control, Keys.Control),
                    };
                    foreach (var pair in pressed) {
                        Ui.Answer<KeyGetForm>(f => Ui.PressKey(f, pair.Item1));
                        Ui.Call(config, "btnChangeKey_Click", null, EventArgs.Empty);
                        Assert.Equal(pair.Item2, key.ModKey);
                        Assert.Equal(Keys.None, key.MainKey);
                    }
                    Ui.Answer<KeyGetForm>(f => f.Close());
                    Ui.Call(config, "btnChangeKey_Click", null, EventArgs.Empty);
                    Assert.Equal(Keys.Control, key.ModKey);
                    config.Dispose();
                });
            }
        }
    }
}
