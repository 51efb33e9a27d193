/*
 * Drives the recipe editor and the pattern waveform editor by calling their private handlers
 * through reflection, in a throwaway model folder copied from EXAMPLE. The constructor makes that
 * copy and points the selected model at it, and Dispose restores the saved settings and deletes
 * the folder. Each test runs its body through UiThread.Invoke, so the forms and the timer that
 * answers dialogs share one message loop. AnswerDialogs must run before any handler that opens a
 * modal dialog. Afterwards the saved files are read back with DataSetRecipe, PGHost, PatternFile
 * and PGDriver.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonLib.Forms;
using CommonLib.LOG;
using PG_SERVER2.EDITOR;
using PG_SERVER2.PGHOST;
using Xunit;

namespace PG_SERVER2.Tests
{
    /// <summary>
    /// The Recipe Editor and the pattern waveform editor through their own handlers, on the UI
    /// thread, in a copy of the example model (.\mtp\EDIT-...) removed afterwards. A timer answers
    /// the dialogs they open: an input box gets the next queued text, the login admin/admin, a
    /// message box (a form under Mono) OK.
    /// </summary>
    public class EditorTests : IDisposable
    {
        /// <summary>
        /// The seven tables a saved recipe must hold, checked first in the plain XML and then
        /// against what PGHost loads.
        /// </summary>
        static readonly string[] Tables = { "Manual", "TP", "AOI", "Mura", "Gamma", "Align", "PGPattern" };
        /// <summary>
        /// Lets reflection reach the forms' private handlers and fields as well as their public
        /// ones.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The model name is "EDIT-" plus the first 8 of the 32 hex digits of a GUID in "N" format,
        /// so each test instance gets its own folder next to EXAMPLE.
        /// </summary>
        readonly string model = "EDIT-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly string dir;
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the setting as it was
        /// before the constructor changes it, and Dispose puts it back.
        /// </summary>
        readonly string oldModel = FormMain.configvalue.model_select;
        /// <summary>
        /// Holds the user level as it was, because the waveform test lowers it and the login raises
        /// it.
        /// </summary>
        readonly int oldLevel = FormMain.userDB.userLevel;
        /// <summary>
        /// Answers for input boxes, taken by the timer in the order they were queued; they must be
        /// queued before the click that opens the box.
        /// </summary>
        readonly Queue<string> inputs = new Queue<string>();
        /// <summary>
        /// Stays null when a test never calls AnswerDialogs.
        /// </summary>
        Timer closer;

        public EditorTests()
        {
            string home = AppDomain.CurrentDomain.BaseDirectory;
            // Makes the relative model paths resolve against the test output folder.
            Directory.SetCurrentDirectory(home);
            dir = Path.Combine(home, "mtp", model);
            Directory.CreateDirectory(dir);
            // Copies only the top-level files of EXAMPLE; File.Copy does not overwrite, which
            // holds because the folder name is new.
            foreach (string file in Directory.GetFiles(Path.Combine(home, "mtp", "EXAMPLE")))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            FormMain.configvalue.model_select = model;
        }

        public void Dispose()
        {
            // The timer was created on the UI thread and is disposed there; the null check covers
            // tests that never started it.
            UiThread.Invoke(() => closer?.Dispose());
            FormMain.configvalue.model_select = oldModel;
            FormMain.userDB.userLevel = oldLevel;
            // Runs last, after the settings no longer point at the folder.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Starts the timer on the thread that shows the forms (it ticks in their modal loops)
        /// </summary>
        void AnswerDialogs()
        {
            // A WinForms timer ticks on the thread that created it, including inside the modal
            // loop of a dialog opened by a handler, so the dialog gets answered within about 100
            // ms.
            closer = new Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                // The list is a snapshot, because setting DialogResult closes a modal form and
                // changes OpenForms while the loop runs.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    // The login is filled with admin/admin and confirmed; the waveform test then
                    // checks that the user level became 1.
                    if (form is FormLogin)
                    {
                        form.Controls["textUser"].Text = "admin";
                        form.Controls["textPassword"].Text = "admin";
                        ((Button)form.Controls["btnOK"]).PerformClick();
                    }
                    else if (form.Controls.OfType<TextBox>().Count() == 1 && inputs.Count > 0)
                    {
                        // A form with exactly one TextBox counts as an input box only while
                        // answers remain; once the queue is empty, it falls through and is closed
                        // with OK and its text unchanged.
                        form.Controls.OfType<TextBox>().First().Text = inputs.Dequeue();
                        form.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        // Any other modal form, such as a message box, is accepted; setting
                        // DialogResult on a modal form closes it.
                        form.DialogResult = DialogResult.OK;
                    }
                }
            };
            closer.Start();
        }

        static object Call(object o, string method, params object[] args)
        {
            // An unknown name makes GetMethod return null and then throws; exceptions from the
            // handler arrive wrapped in TargetInvocationException.
            return o.GetType().GetMethod(method, Any).Invoke(o, args);
        }

        static void Click(object o, string handler)
        {
            // Calls an event handler as the event would, with the form itself as the sender.
            Call(o, handler, o, EventArgs.Empty);
        }

        static T Field<T>(object o, string name)
        {
            // The cast throws if the field holds another type.
            return (T)o.GetType().GetField(name, Any).GetValue(o);
        }

        /// <summary>
        /// Chooses the recipe as a click on its row does
        /// </summary>
        static void Choose(FormRecipeEditor editor, string recipe)
        {
            // Single throws unless exactly one row has the recipe name in its first cell.
            DataGridView recipes = Field<DataGridView>(editor, "DataGridRecipe");
            recipes.CurrentCell = recipes.Rows.Cast<DataGridViewRow>().Single(r => r.Cells[0].Value.ToString() == recipe).Cells[0];
            // A single left click at (0,0), after the current cell was set, as the handler reads
            // the choice from it.
            Call(editor, "DataGridRecipe_MouseClick", recipes, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }

        static string[] Names(DataTable dt)
        {
            // The rows' Name column, in table order.
            return dt.Rows.Cast<DataRow>().Select(r => r["Name"].ToString()).ToArray();
        }

        [Fact]
        public void RecipeBuiltAndSavedByTheEditorLoadsIntoDataSetRecipeAndPGHost()
        {
            // Exceptions thrown on the UI thread are rethrown here on the test thread.
            UiThread.Invoke(RecipeBuiltAndSavedByTheEditorLoadsIntoDataSetRecipeAndPGHostOnUi);
        }

        void RecipeBuiltAndSavedByTheEditorLoadsIntoDataSetRecipeAndPGHostOnUi()
        {
            // The add recipe button is expected to write <name>.xmlRecipe into the model folder.
            string file = Path.Combine(dir, "T1.xmlRecipe");
            AnswerDialogs();
            using (FormRecipeEditor editor = new FormRecipeEditor())
            {
                editor.Show();
                Application.DoEvents();
                // a new recipe lists every pattern of the model
                inputs.Enqueue("T1");
                // The input box opens during this click and receives "T1" from the queue.
                Click(editor, "BtnAddRecipe_Click");
                Assert.True(File.Exists(file));

                // chosen after EXAMPLE (with its Align row), then W and R put in each station list, W as Align
                Choose(editor, "EXAMPLE");
                // EXAMPLE is shown first, so the later Align check can tell the editor's defaults
                // (Max_I 10) from the values left over from EXAMPLE (60).
                Choose(editor, "T1");
                DataGridView patterns = Field<DataGridView>(editor, "DataGridPatternList");
                // The W and R rows of the pattern list, whatever their order.
                DataGridViewRow[] rows = patterns.Rows.Cast<DataGridViewRow>().Where(r => new[] { "W", "R" }.Contains(r.Cells["Name"].Value.ToString())).ToArray();
                // The current cell is placed on the first of those rows before both rows are
                // selected.
                patterns.CurrentCell = rows[0].Cells["Name"];
                foreach (DataGridViewRow row in rows)
                    row.Selected = true;
                foreach (string button in new[] { "BtnManual_Click", "BtnTP_Click", "BtnAOI_Click", "BtnMura_Click", "BtnGamma_Click", "BtnAlign_Click" })
                    Click(editor, button);
                // Edits the editor's own dataset before saving, so the saved file must carry 300
                // as the W Target-Lv.
                editor.dsRecipePatternList.Tables["Gamma"].Select("Name = 'W'")[0]["Target-Lv"] = 300f;
                Click(editor, "BtnSavePatterns_Click");
                // the editor keeps watching the model folder after it closes
                Field<IDisposable>(editor, "FileWatcher").Dispose();
            }

            // An untyped DataSet confirms that the tables are present in the XML itself, without
            // DataSetRecipe's schema.
            DataSet plain = new DataSet();
            plain.ReadXml(file);
            foreach (string table in Tables)
                Assert.True(plain.Tables.Contains(table), table);
            DataSetRecipe recipe = new DataSetRecipe();
            recipe.ReadXml(file);
            // PGPattern keeps the model's pattern order W, R, G, B.
            Assert.Equal(new[] { "W", "R", "G", "B" }, Names(recipe.Tables["PGPattern"]));
            foreach (string table in new[] { "Manual", "TP", "AOI", "Mura", "Gamma" })
                Assert.Equal(new[] { "R", "W" }, Names(recipe.Tables[table]).OrderBy(n => n));
            Assert.Equal("W", recipe.Tables["Align"].Rows[0]["Name"]);
            // T1 had no Align row: its limits are the editor's own, not those of the recipe shown before (60)
            Assert.Equal(10f, recipe.Tables["Align"].Rows[0]["Max_I"]);
            Assert.Equal(300f, recipe.Tables["Gamma"].Select("Name = 'W'")[0]["Target-Lv"]);

            List<string> errors = new List<string>();
            // Collects only ERROR-level log entries raised while PGHost loads the recipe.
            EventHandler<LogEventArgs> onLog = (s, e) => { if (e.ErrorLevel == (int)LogLevel.ERROR) errors.Add(e.Msg); };
            LogStorage.Logs.LogAdded += onLog;
            // Cleared before and again in finally, so this load neither finds nor leaves a gamma
            // default voltage.
            PGHost.ClearGammaDefaultVoltage();
            try
            {
                using (PGHost pg = PGHost.NewPGHost("x-y"))
                {
                    Assert.True(pg.LoadPGPatternList(file));
                    foreach (string table in Tables)
                        Assert.Equal(Names(recipe.Tables[table]), Names(pg.DataSetPGPatternList.Tables[table]));
                    // the gamma start voltage comes from the model's W.pattern (VR 5.8 V)
                    Assert.Equal("5.800", pg.DataSetPGPatternList.Tables["Gamma"].Select("Name = 'W'")[0]["BeforeVoltage R"]);
                }
            }
            finally
            {
                LogStorage.Logs.LogAdded -= onLog;
                PGHost.ClearGammaDefaultVoltage();
            }
            // Checked after the handler is removed, so later logging cannot add to the list.
            Assert.Empty(errors);
        }

        [Fact]
        public void PatternSavedByFormWaveReadsBackWithItsStepsAndAWrongPeriodIsRefused()
        {
            UiThread.Invoke(PatternSavedByFormWaveReadsBackWithItsStepsAndAWrongPeriodIsRefusedOnUi);
        }

        void PatternSavedByFormWaveReadsBackWithItsStepsAndAWrongPeriodIsRefusedOnUi()
        {
            string file = Path.Combine(dir, "W.pattern");
            // The original text proves that refused saves write nothing.
            string before = File.ReadAllText(file);
            // A level of -1 makes saving ask for the login, which the timer answers.
            FormMain.userDB.userLevel = -1;
            AnswerDialogs();
            using (FormWave wave = new FormWave())
            {
                wave.host = new pgdriver.PGDriver();
                typeof(FormWave).GetProperty("strDirectory").SetValue(wave, model);
                typeof(FormWave).GetProperty("PatternName").SetValue(wave, "W");
                typeof(FormWave).GetProperty("exampleName").SetValue(wave, "Pattern.EXAMPLE.xml");
                wave.Show();
                Application.DoEvents();
                DataGridView grid = Field<DataGridView>(wave, "DataGridPatternDetail");
                // The first detail row is pin VR, which the steps below edit.
                Assert.Equal("VR", grid.Rows[0].Cells["PG_PIN"].Value);
                // the row's read-only name cell: a value cell would open its editor (EditOnEnter)
                grid.CurrentCell = grid.Rows[0].Cells["Name"];
                // row VR: step 1 at 6 V for 8.6 us, step 2 at -1 V for 8 us
                foreach (var (step, volt, time) in new[] { (1, "6", "8.6"), (2, "-1", "8") })
                {
                    Field<NumericUpDown>(wave, "UpDownStep").Value = step;
                    Field<TextBox>(wave, "textBoxStepVoltage").Text = volt;
                    Field<TextBox>(wave, "textBoxStepTimeScale").Text = time;
                    // Each pass stores one step: step 1 (6 V, 8.6 us) and step 2 (-1 V, 8 us).
                    Click(wave, "BtnUpdateStep_Click");
                }

                // steps that don't fill the period: refused (after the login), nothing written
                Field<TextBox>(wave, "textBoxCycle").Text = "20";
                // The steps add up to 8.6 + 8 = 16.6 us, which is not the 20 us period, so the
                // save is refused.
                Click(wave, "BtnSave_Click");
                Assert.Equal(1, FormMain.userDB.userLevel);
                // None means the form stayed open.
                Assert.Equal(DialogResult.None, wave.DialogResult);
                Assert.Equal(before, File.ReadAllText(file));
                // a period that isn't a number: refused the same way
                Field<TextBox>(wave, "textBoxCycle").Text = "x";
                Click(wave, "BtnSave_Click");
                Assert.Equal(DialogResult.None, wave.DialogResult);

                // 16.6 equals the sum of the steps, so this save is accepted.
                Field<TextBox>(wave, "textBoxCycle").Text = "16.6";
                Click(wave, "BtnSave_Click");
                Assert.Equal(DialogResult.OK, wave.DialogResult);
                // The file is written by saveFile, after the accepted save, and read back below.
                wave.saveFile();
            }

            DataRow vr = new PatternFile(file).PatternTable.Rows[0];
            Assert.Equal("VR", vr["PG_PIN"]);
            // Step 3 was never set and reads back as 0 V for 0 us.
            Assert.Equal(new object[] { 6f, 8.6f, -1f, 8f, 0f, 0f }, new[] { "V1", "T1", "V2", "T2", "V3", "T3" }.Select(c => vr[c]));
            Assert.Equal(16.6f, new pgdriver.PGDriver().LoadPeriodInfo(dir, "W"));
        }

        [Fact]
        public void DeletedPatternLeavesTheOpenRecipeAndANewModelIsDeleted()
        {
            UiThread.Invoke(DeletedPatternLeavesTheOpenRecipeAndANewModelIsDeletedOnUi);
        }

        void DeletedPatternLeavesTheOpenRecipeAndANewModelIsDeletedOnUi()
        {
            string file = Path.Combine(dir, "EXAMPLE.xmlRecipe");
            // A sibling folder named after the model plus "N", for the add model button.
            string added = dir + "N";
            AnswerDialogs();
            // The editor is declared outside the using block, so the finally block can still reach
            // its FileWatcher after disposal.
            FormRecipeEditor editor = new FormRecipeEditor();
            try
            {
                using (editor)
                {
                    editor.Show();
                    Application.DoEvents();
                    Choose(editor, "EXAMPLE");
                    // B.pattern (last in each list, so no row is renumbered) deleted as the delete
                    // pattern button does; the folder watcher tells the editor
                    File.Delete(Path.Combine(dir, "B.pattern"));
                    // Pumps messages for up to 5 s until the watcher's event removes B from the
                    // editor's dataset; a timeout is not asserted, but the file check below would
                    // then fail.
                    DateTime end = DateTime.Now.AddSeconds(5);
                    while (editor.dsRecipePatternList.Tables["PGPattern"].Select("Name = 'B'").Any() && DateTime.Now < end)
                        Application.DoEvents();
                    DataSetRecipe saved = new DataSetRecipe();
                    saved.ReadXml(file);
                    // The editor has rewritten the open recipe without B.
                    Assert.Equal(new[] { "W", "R", "G" }, Names(saved.Tables["PGPattern"]));

                    // a model made by the add model button
                    ComboBox models = Field<ComboBox>(editor, "CmbModel");
                    // The new model's name is typed into the combo before the add model button is
                    // clicked.
                    models.Text = Path.GetFileName(added);
                    Click(editor, "BtnAddModal_Click");
                    // OLEDDef.xml shows that the new model folder was created with its files.
                    Assert.True(File.Exists(Path.Combine(added, "OLEDDef.xml")));
                    models.SelectedItem = Path.GetFileName(added);
                    Click(editor, "BtnDelModal_Click");
                    Assert.False(Directory.Exists(added));
                }
            }
            finally
            {
                // the editor keeps watching the model folder after it closes
                Field<IDisposable>(editor, "FileWatcher").Dispose();
                // Removes the extra model if the delete button left it.
                if (Directory.Exists(added))
                    Directory.Delete(added, true);
            }
        }
    }
}
