using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zalvania.Forms;
using Zalvania.IO;
using Zalvania.Main;
using Zalvania.Util;

namespace Zalvania.Tests {
    /// <summary>One test for each job in shared/JOBS.md, numbered as there.</summary>
    public class JobTests {
        private static HotkeyManager Hotkeys(App app) {
            return (HotkeyManager)Ui.Field(app.Form, "hkm");
        }

        [Fact]
        public void Job01_FirstStartSeedsDatabaseAsksOnceRegistersHotkeysAndShowsLaunchDialog() {
            using (var app = new App(registered: false, startAnswer: DialogResult.Yes)) {
                Ui.Run(() => {
                    Assert.Single(app.Messages);
                    Assert.True(Win32Accessor.IsSetStartUpRegistory());
                    Assert.Equal("001", SQLiteDao.GetDbVersion());
                    Assert.True(File.Exists(Path.Combine(app.Config, "zalvania", "data")));
                    Assert.Equal(new[] { "Call", "PrtRct", "PrtWin", "PrtScr" },
                        Hotkeys(app).HotKeys.Select(h => (string)h.Command).ToArray());
                    Assert.All(Hotkeys(app).HotKeys, h => Assert.True(h.IsAvailable));
                    Assert.Single(app.Groups.Items);
                    Assert.True(Directory.Exists(app.Capture));
                    Assert.False(app.Form.Visible);
                    Assert.StartsWith("[Home]", app.LaunchText);
                });
            }
        }

        [Fact]
        public void Job02_TextCopiedElsewhereTopsTheFirstGroupNamedFromItsFirstLine() {
            using (var app = new App()) {
                Ui.Run(() => {
                    Assert.True(app.Copy("first copy"));
                    string text = "  line one\nline two of a copy that runs past forty characters";
                    Assert.True(app.Copy(text));
                    Assert.Equal(new[] { "line oneline two of a copy that runs pa", "first copy" }, app.Names(0));
                    Assert.Equal(text, ((MyItem)app.List(0).Items[0]).Data);
                });
            }
        }

        [Fact]
        public void Job03_CallHotkeyTogglesPopupAtPointerInsideScreen() {
            using (var app = new App()) {
                Ui.Run(() => {
                    Rectangle screen = Screen.PrimaryScreen.Bounds;
                    Ui.Sh("xdotool", "mousemove " + (screen.Width - 10) + " 100");
                    Ui.Sh("xdotool", "key Home");
                    Assert.True(Ui.Pump(() => app.Form.Visible));
                    Assert.Equal(screen.Width - app.Form.Width, app.Form.Left);
                    Assert.Equal(100, app.Form.Top);
                    Ui.Sh("xdotool", "key Home");
                    Assert.True(Ui.Pump(() => !app.Form.Visible));
                    Ui.Call(app.Form, "taskIcon_MouseDoubleClick", null, null);
                    Assert.True(app.Form.Visible);
                    app.Key(Keys.Back);
                    Assert.False(app.Form.Visible);
                });
            }
        }

        [Fact]
        public void Job04_EnterPastesTextIntoTheFocusedWindowAndOpensPaths() {
            using (var app = new App()) {
                Ui.Run(() => {
                    var target = new Form();
                    var box = new TextBox();
                    target.Controls.Add(box);
                    target.Show();
                    Ui.Pump(() => box.Focused, 1000);
                    Ui.Sh("xdotool", "windowfocus " + target.Handle);
                    Assert.True(app.Copy("pasted text"));
                    app.Select(0, 0);
                    app.Key(Keys.Return);
                    Assert.Equal("pasted text", Ui.Clip());
                    Assert.True(Ui.Pump(() => box.Text == "pasted text"));
                    Ui.Wait(1000);
                    Assert.Equal("pasted text", box.Text);
                    box.SelectAll();
                    Win32Accessor.SendCopy();
                    Ui.Wait(1500);
                    Assert.Equal("pasted text", Ui.Clip());
                    Ui.Wait(1000);
                    Assert.Equal("pasted text", box.Text);
                    target.Close();

                    string folder = Ui.NewFolder();
                    string script = Path.Combine(folder, "open.sh");
                    File.WriteAllText(script, "#!/bin/sh\ntouch " + folder + "/opened\n");
                    Ui.Sh("chmod", "+x " + script);
                    app.Add(new MyItem(script, MyItem.TYPE_OPEN_PATH));
                    app.Select(0, 0);
                    app.Key(Keys.Return);
                    Assert.True(Ui.Pump(() => File.Exists(Path.Combine(folder, "opened"))));
                });
            }
        }

        [Fact]
        public void Job05_ListKeysMoveSelectionGroupsAndItems() {
            using (var app = new App()) {
                Ui.Run(() => {
                    Answer("second");
                    app.Click("miGroupAdd");
                    Answer("third");
                    app.Click("miGroupAdd");
                    app.Key(Keys.Control | Keys.Left);
                    foreach (string name in new[] { "c", "b", "a" }) {
                        app.Add(new MyItem(name, MyItem.TYPE_PASTE_TEXT));
                    }
                    app.Select(0, 0);
                    app.Key(Keys.Down);
                    Assert.Equal(1, app.List(0).SelectedIndex);
                    app.Key(Keys.Up);
                    Assert.Equal(0, app.List(0).SelectedIndex);
                    app.Key(Keys.Control | Keys.Down);
                    Assert.Equal(2, app.List(0).SelectedIndex);
                    app.Key(Keys.Control | Keys.Up);
                    app.Key(Keys.Alt | Keys.Down);
                    Assert.Equal(new[] { "b", "a", "c" }, app.Names(0));
                    app.Key(Keys.Alt | Keys.Up);
                    Assert.Equal(new[] { "a", "b", "c" }, app.Names(0));
                    app.Key(Keys.Alt | Keys.Right);
                    Assert.Equal(new[] { "b", "c" }, app.Names(0));
                    Assert.Equal(new[] { "a" }, app.Names(1));
                    Assert.Equal(1, app.Pages.SelectedIndex);
                    app.Key(Keys.Right);
                    Assert.Equal(2, app.Pages.SelectedIndex);
                    app.Key(Keys.Left);
                    Assert.Equal(1, app.Pages.SelectedIndex);
                    app.Key(Keys.Alt | Keys.Left);
                    Assert.Equal(new[] { "b", "c", "a" }, app.Names(0));
                    Assert.Equal(0, app.Pages.SelectedIndex);
                    app.Key(Keys.Control | Keys.Right);
                    Assert.Equal(2, app.Groups.SelectedIndex);
                });
            }
        }

        [Fact]
        public void Job06_PreviewFollowsTheSelectedItemsType() {
            using (var app = new App()) {
                Ui.Run(() => {
                    var text = (TextBox)Ui.Field(app.Form, "txtPreview");
                    var picture = (PictureBox)Ui.Field(app.Form, "pctPreview");
                    string png = Path.Combine(Ui.NewFolder(), "shot.png");
                    new Bitmap(30, 20).Save(png, System.Drawing.Imaging.ImageFormat.Png);
                    app.Add(new MyItem("/some/file.txt", MyItem.TYPE_OPEN_PATH));
                    app.Add(new MyItem(png, MyItem.TYPE_PASTE_PATH_IMAGE));
                    app.Add(new MyItem(new byte[] { 1 }, MyItem.TYPE_PASTE_SHAPE));
                    app.Add(new MyItem("some text", MyItem.TYPE_PASTE_TEXT));
                    app.Select(0, 0);
                    Assert.Equal("some text", text.Text);
                    Assert.False(text.ReadOnly);
                    text.Text = "edited";
                    Assert.Equal("edited", ((MyItem)app.List(0).Items[0]).Data);
                    app.Select(0, 1);
                    Assert.Equal("Office Shape", text.Text);
                    Assert.True(text.ReadOnly);
                    app.Select(0, 2);
                    Assert.True(Ui.Pump(() => picture.Image != null && picture.Image.Width == 30));
                    app.Select(0, 3);
                    Assert.Equal("/some/file.txt", text.Text);
                    app.Select(0, -1);
                    Assert.Equal("", text.Text);
                    Assert.Equal(Color.DarkGray, text.BackColor);
                });
            }
        }

        private static void Answer(string text) {
            Ui.Answer<TextInputForm>(f => {
                ((TextBox)Ui.Field(f, "txtInput")).Text = text;
                ((Button)Ui.Field(f, "btnOk")).PerformClick();
            });
        }

        [Fact]
        public void Job07_GroupMenuAddsRenamesAndDeletesGroups() {
            using (var app = new App()) {
                Ui.Run(() => {
                    var moveTo = (ToolStripMenuItem)Ui.Field(app.Form, "miItemMove");
                    Answer("Work");
                    app.Click("miGroupAdd");
                    Assert.Equal(new object[] { "History", "Work" }, app.Groups.Items.ToArray());
                    Assert.Equal(1, app.Pages.SelectedIndex);
                    Answer("Job");
                    app.Click("miGroupRename");
                    Assert.Equal("Job", app.Groups.SelectedItem);
                    Assert.Equal("Job", app.Pages.ActiveList.Name);
                    Assert.Equal("Job", moveTo.DropDownItems[1].Text);
                    Ui.Answer<DialogForm>(f => ((Button)Ui.Field(f, "btnOk")).PerformClick());
                    app.Click("miGroupDelete");
                    Assert.Equal(new object[] { "History" }, app.Groups.Items.ToArray());
                    Assert.Single(moveTo.DropDownItems);
                    Assert.Single(app.Pages.ListBoxes);
                });
            }
        }

        [Fact]
        public void Job08_ItemMenuMovesRenamesDeletesAndRegistersItems() {
            using (var app = new App()) {
                Ui.Run(() => {
                    Answer("Other");
                    app.Click("miGroupAdd");
                    app.Key(Keys.Control | Keys.Left);
                    app.Add(new MyItem("keep", MyItem.TYPE_PASTE_TEXT));
                    app.Add(new MyItem("move me", MyItem.TYPE_PASTE_TEXT));
                    app.Select(0, 0);
                    ((ToolStripMenuItem)Ui.Field(app.Form, "miItemMove")).DropDownItems[1].PerformClick();
                    Assert.Equal(new[] { "move me" }, app.Names(1));
                    app.Select(0, 0);
                    Answer("renamed");
                    app.Click("miItemRename");
                    Assert.Equal(new[] { "renamed" }, app.Names(0));
                    Ui.Answer<KeyGetForm>(f => Ui.PressKey(f, Keys.Control | Keys.F5));
                    app.Click("miItemRegister");
                    app.Click("miItemDelete");
                    Assert.Empty(app.Names(0));
                    app.Key(Keys.Control | Keys.F5);
                    Assert.Equal("keep", Ui.Clip());
                });
            }
        }

        [Fact]
        public void Job09_CaptureHotkeysSaveAPngPutItOnTheClipboardAndAddAnImageItem() {
            using (var app = new App()) {
                Ui.Run(() => {
                    Ui.Sh("xdotool", "key Print");
                    Assert.True(Ui.Pump(() => app.List(0).Items.Count == 1));
                    var item = (MyItem)app.List(0).Items[0];
                    Assert.Equal(MyItem.TYPE_PASTE_PATH_IMAGE, item.Type);
                    Assert.Equal(app.Capture, Path.GetDirectoryName((string)item.Data));
                    using (var png = new Bitmap((string)item.Data)) {
                        Assert.Equal(Screen.PrimaryScreen.Bounds.Size, png.Size);
                    }
                    Assert.True(Clipboard.ContainsImage());

                    var window = new Form();
                    window.FormBorderStyle = FormBorderStyle.None;
                    window.StartPosition = FormStartPosition.Manual;
                    window.Bounds = new Rectangle(50, 60, 170, 90);
                    window.Show();
                    Ui.Wait(300);
                    Ui.Sh("xdotool", "windowfocus " + window.Handle);
                    Ui.Wait(1100);
                    Ui.Sh("xdotool", "key alt+Print");
                    Assert.True(Ui.Pump(() => app.List(0).Items.Count == 2));
                    using (var png = new Bitmap((string)((MyItem)app.List(0).Items[0]).Data)) {
                        Assert.Equal(new Size(170, 90), png.Size);
                    }
                    window.Close();

                    Point origin = Point.Empty;
                    Ui.Answer<CaptureForm>(f => {
                        origin = f.PointToScreen(new Point(1, 1));
                        foreach (Point corner in new[] { new Point(100, 100), new Point(300, 250), Point.Empty }) {
                            Cursor.Position = corner;
                            Ui.Call(f, "CaptureForm_KeyDown", f, new KeyEventArgs(Keys.Enter));
                        }
                    });
                    Ui.Wait(1100);
                    Ui.Sh("xdotool", "key ctrl+Print");
                    Assert.True(Ui.Pump(() => app.List(0).Items.Count == 3));
                    using (var png = new Bitmap((string)((MyItem)app.List(0).Items[0]).Data)) {
                        Assert.Equal(new Size(200, 150), png.Size);
                    }
                    // The picker's view starts at the screen's origin, where the shot starts.
                    Assert.Equal(new Point(1, 1), origin);
                });
            }
        }

        [Fact]
        public void Job10_PictureMenuEditsInPaintAndOpensTheFolder() {
            string bin = Ui.NewFolder();
            string log = Path.Combine(bin, "edited");
            File.WriteAllText(Path.Combine(bin, "mspaint.exe"), "#!/bin/sh\necho \"$1\" > " + log + "\n");
            Ui.Sh("chmod", "+x " + Path.Combine(bin, "mspaint.exe"));
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try {
                using (var app = new App()) {
                    Ui.Run(() => {
                        app.Add(new MyItem("/tmp/shot one.png", MyItem.TYPE_PASTE_PATH_IMAGE));
                        app.Select(0, 0);
                        app.Click("miEditPicture");
                        Assert.True(Ui.Pump(() => File.Exists(log) && File.ReadAllText(log) == "/tmp/shot one.png\n"));
                        // Mono cannot hand a folder to the desktop; the program shows why.
                        Ui.AnswerMessage(DialogResult.OK, app.Messages);
                        app.Click("miFolderPicture");
                        Assert.True(Ui.Pump(() => app.Messages.Count == 1));
                    });
                }
            } finally {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void Job11_AppMenuConfigChangesAHotkeyAndAutoStartAtOnce() {
            using (var app = new App(registered: false)) {
                Ui.Run(() => {
                    Ui.AnswerMessage(DialogResult.OK, app.Messages);
                    app.Click("miHelp");
                    Assert.True(Ui.Pump(() => app.Messages.Count == 2));

                    string product = null, keyText = null;
                    bool autoStart = true;
                    Ui.Answer<AboutForm>(f => {
                        product = ((Label)Ui.Field(f, "lblProduct")).Text;
                        ((Button)Ui.Field(f, "btnOk")).PerformClick();
                    });
                    app.Click("miAbout");
                    Assert.Equal("Zalvania", product);

                    Ui.Answer<FormConfig>(f => {
                        var list = (ListBox)Ui.Field(f, "lstCfgHotKey");
                        list.SelectedIndex = 3;
                        Ui.Answer<KeyGetForm>(k => Ui.PressKey(k, Keys.Alt | Keys.P));
                        Ui.Call(f, "btnChangeKey_Click", null, EventArgs.Empty);
                        keyText = ((Label)Ui.Field(f, "lblKeyStr")).Text;
                        autoStart = ((CheckBox)Ui.Field(f, "cbxAutoLaunch")).Checked;
                        ((Button)Ui.Field(f, "btnOk")).PerformClick();
                    });
                    app.Click("miConfig");
                    Assert.Equal("Alt+P", keyText);
                    Assert.False(autoStart);
                    Assert.False(Win32Accessor.IsSetStartUpRegistory());
                    Assert.Equal(Keys.Alt, Hotkeys(app).GetHotKey("PrtScr").ModKey);
                    Ui.Sh("xdotool", "key alt+p");
                    Assert.True(Ui.Pump(() => app.List(0).Items.Count == 1));

                    app.Click("miExit");
                    Assert.True(app.Form.IsDisposed);
                });
            }
        }

        [Fact]
        public void Job12_ExitSavesGroupsItemsBindingsAndHotkeysForTheNextStart() {
            string config;
            using (var app = new App()) {
                config = app.Config;
                Ui.Run(() => {
                    Answer("Saved");
                    app.Click("miGroupAdd");
                    app.Add(new MyItem("second", MyItem.TYPE_PASTE_TEXT));
                    app.Add(new MyItem("first", MyItem.TYPE_PASTE_TEXT));
                    app.Add(new MyItem(new byte[] { 7, 8 }, MyItem.TYPE_PASTE_SHAPE));
                    app.Key(Keys.Control | Keys.Left);
                    app.Select(0, 1);
                    Ui.Answer<KeyGetForm>(f => Ui.PressKey(f, Keys.Shift | Keys.F3));
                    app.Click("miItemRegister");
                    var table = SQLiteDao.ConfigHotKey();
                    var keys = new ReadTable();
                    for (int i = 0; i < table.Count; i++) {
                        keys.Set("command", table.Get(i, "command"));
                        keys.Set("modKey", table.GetString(i, "command") == "Call" ? (int)Keys.Control : table.GetInt(i, "modKey"));
                        keys.Set("mainKey", table.Get(i, "mainKey"));
                        keys.Set("detail", table.Get(i, "detail"));
                        keys.Push();
                    }
                    SQLiteDao.SaveConfigHotKey(keys);
                    app.Click("miExit");
                });
            }
            using (var app = new App(config)) {
                Ui.Run(() => {
                    Assert.Equal(new object[] { "History", "Saved" }, app.Groups.Items.ToArray());
                    Assert.Equal(new[] { "Shape Object", "first", "second" }, app.Names(0));
                    Assert.Equal(new byte[] { 7, 8 }, ((MyItem)app.List(0).Items[0]).Data);
                    Assert.Equal(Keys.Control, Hotkeys(app).GetHotKey("Call").ModKey);
                    app.Key(Keys.Shift | Keys.F3);
                    Assert.Equal("first", Ui.Clip());
                });
            }
        }
    }
}
