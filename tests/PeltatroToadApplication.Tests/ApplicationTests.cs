/*
 * Hosts one running instance of the Toad application for all user interface tests, and exercises
 * file and project handling through its actions and menus. ToadFixture starts the application on
 * its own STA thread and blocks until the main form is shown. Tests then marshal every step onto
 * that thread with Run, and poll with WaitUntil when work continues after a step. ApplicationTests
 * fires registered actions with execute, and captures and dismisses modal message boxes with
 * messageBoxCaption. It reads the Recent Files submenu with recentFiles. The tests cover saving,
 * closing and reopening files and projects, and the error shown for a missing file or for a file
 * that is not a project.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Peltatro.Toad.Application.Actions;
using Peltatro.Toad.Application.Forms;
using Peltatro.Toad.Application.Items;
using Xunit;

namespace Peltatro.Toad.Application.Tests
{
    /// <summary>
    /// Toad as Program joins it: the Application, the main form, the actions registered once and
    /// bound to its menus, run by a message loop on a user interface thread of its own (under
    /// Xvfb). Tests hand their steps to that thread, as a user's clicks reach it.
    /// </summary>
    public class ToadFixture : IDisposable
    {
        /// <summary>
        /// Assigned on the user interface thread inside the thread delegate. Other threads use it
        /// only after shown is signalled.
        /// </summary>
        public MainForm MainForm;
        /// <summary>
        /// A fresh temporary folder for each fixture, so files from separate runs never clash.
        /// Dispose deletes it recursively.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "toad-tests-" + Guid.NewGuid().ToString("N"));

        public ToadFixture()
        {
            Directory.CreateDirectory(Folder);
            // Set from the form's Shown event, so the constructor returns only once the message
            // loop is running and Invoke can reach the form.
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread thread = new Thread(delegate()
            {
                // The application, the form and the registered actions are all created on this
                // thread, so their controls belong to the thread that pumps their messages.
                Application application = new Application();
                MainForm = new MainForm();
                application.MainForm = MainForm;
                // Actions are registered before BindActions, so the form binds actions that
                // already exist.
                ActionBase.RegisterActions();
                MainForm.BindActions();
                MainForm.Shown += delegate { shown.Set(); };
                System.Windows.Forms.Application.Run(MainForm);
            });
            // Windows Forms needs a single-threaded apartment. As a background thread, it does not
            // keep the test process alive if Dispose is never reached.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            shown.WaitOne();
        }

        /// <summary>
        /// A step that fails closes every open item unsaved, so no save prompt blocks the tests
        /// that follow.
        /// </summary>
        public void Run(Action step)
        {
            try
            {
                // Invoke runs the step synchronously on the user interface thread and rethrows the
                // step's exception here, where the catch handles it.
                MainForm.Invoke(step);
            }
            catch
            {
                Run(() =>
                {
                    // ToArray copies the list because Close removes items from OpenItems. Clearing
                    // HasUnsavedChanges before Close keeps a save prompt from blocking the user
                    // interface thread.
                    foreach (ItemBase item in Application.Instance.OpenItems.ToArray())
                    {
                        item.HasUnsavedChanges = false;
                        item.Close();
                    }
                });
                // Rethrows the step's original exception, so the test still fails with its own
                // message.
                throw;
            }
        }

        public T Run<T>(Func<T> step)
        {
            // Invoke returns object, so the result is cast back. WaitUntil uses this overload to
            // evaluate its condition on the user interface thread.
            return (T)MainForm.Invoke(step);
        }

        /// <summary>
        /// Waits, off the user interface thread, until the condition holds there.
        /// </summary>
        public void WaitUntil(Func<bool> condition)
        {
            // Returns after about ten seconds even if the condition never holds, and the caller's
            // later assertions then report the failure. Sleeping between checks leaves the user
            // interface thread free to do the work being waited for.
            Stopwatch watch = Stopwatch.StartNew();
            while (!Run(condition) && watch.ElapsedMilliseconds < 10000)
                Thread.Sleep(10);
        }

        public void Dispose()
        {
            // The form must be disposed on the thread that owns it, hence Invoke. The folder is
            // removed only after the form is gone.
            MainForm.Invoke(new MethodInvoker(MainForm.Dispose));
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Every test class that drives Toad shares the one fixture and runs after the others.
    /// </summary>
    [CollectionDefinition("Toad")]
    public class ToadCollection : ICollectionFixture<ToadFixture>
    {
    }

    [Collection("Toad")]
    public partial class ApplicationTests
    {
        private readonly ToadFixture toad;

        public ApplicationTests(ToadFixture toad)
        {
            this.toad = toad;
        }

        /// <summary>
        /// Runs the registered instance of T as its menu item would, with a null sender and empty
        /// event arguments.
        /// </summary>
        private static void execute<T>() where T : ActionBase
        {
            ActionBase.Actions[typeof(T)].Execute(null, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the step while a timer closes each message box that it shows, and returns the
        /// caption of the last one (null if none was shown).
        /// </summary>
        private static string messageBoxCaption(Action step)
        {
            string caption = null;
            // A Windows Forms timer ticks on the user interface thread even while a modal message
            // box runs its own loop. This lets it close the box that step is blocked on, checking
            // every 100 ms.
            using (System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                answer.Tick += (sender, e) =>
                {
                    // Message box windows are recognised by a type declared inside MessageBox.
                    // ToArray is needed because closing a box changes OpenForms. When several
                    // boxes appear, the last caption read wins.
                    foreach (Form message in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.GetType().DeclaringType == typeof(MessageBox)).ToArray())
                    {
                        caption = message.Text;
                        message.Close();
                    }
                };
                answer.Start();
                // When step returns, the using block disposes the timer, so message boxes shown
                // later are left alone.
                step();
            }
            return caption;
        }

        private ToolStripMenuItem[] recentFiles()
        {
            // Items[0] is taken to be the File menu. The submenu is matched by its text, including
            // the mnemonic ampersand.
            ToolStripMenuItem file = (ToolStripMenuItem)toad.MainForm.MainMenuStrip.Items[0];
            ToolStripMenuItem recent = file.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Recent &Files");
            return recent.DropDownItems.OfType<ToolStripMenuItem>().ToArray();
        }

        [Fact]
        public void NewGezelModelIsSavedClosedAndReopenedFromTheRecentFiles()
        {
            toad.Run(() =>
            {
                string path = Path.Combine(toad.Folder, "model.fdl");
                execute<NewGezelModelAction>();
                GezelTextFile model = (GezelTextFile)Application.Instance.SelectedItem;
                execute<InsertDatapathHardwiredSkeletonAction>();
                model.Filename = path;
                execute<SaveSelectedItemAction>();
                string saved = File.ReadAllText(path);
                // The inserted skeleton is checked in the saved file, not in the editor, so the
                // save really wrote it.
                Assert.Contains("hardwired ctrl(mydp)", saved);

                execute<CloseFileAction>();
                Assert.Null(Application.Instance.SelectedItem);
                Assert.Empty(Application.Instance.OpenItems);
                // Closing a saved file appends its path as the last recent entry.
                Assert.Equal(path, recentFiles().Last().Text);

                recentFiles().Last().PerformClick();
                GezelTextFile reopened = (GezelTextFile)Application.Instance.SelectedItem;
                Assert.Equal(saved, reopened.Contents);
                Assert.False(reopened.HasUnsavedChanges);
                // Reopening a file from the list removes its entry.
                Assert.DoesNotContain(recentFiles(), i => i.Text == path);
                execute<CloseFileAction>();
            });
        }

        [Fact]
        public void ARecentFileThatIsGoneIsReportedAndNotOpened()
        {
            toad.Run(() =>
            {
                string path = Path.Combine(toad.Folder, "gone.txt");
                execute<NewTextFileAction>();
                Application.Instance.SelectedItem.Filename = path;
                execute<SaveSelectedItemAction>();
                execute<CloseFileAction>();
                // The entry stays in Recent Files after the file itself is deleted.
                File.Delete(path);

                // Clicking the entry for the deleted file shows a box captioned Error, and no item
                // opens.
                Assert.Equal("Error", messageBoxCaption(() => recentFiles().Last().PerformClick()));
                Assert.Empty(Application.Instance.OpenItems);
            });
        }

        [Fact]
        public void ClosingAFileNeverSavedAddsNoRecentFile()
        {
            toad.Run(() =>
            {
                // Counted before and after, since other tests share the fixture and leave their
                // own entries.
                int recentCount = recentFiles().Length;
                execute<NewTextFileAction>();
                execute<CloseFileAction>();

                Assert.Equal(recentCount, recentFiles().Length);
            });
        }

        [Fact]
        public void ProjectWithAFileIsSavedClosedAndReopened()
        {
            toad.Run(() =>
            {
                string projectPath = Path.Combine(toad.Folder, "project.xprj");
                string textPath = Path.Combine(toad.Folder, "notes.txt");
                Project.CreateProject(projectPath, "project");
                // Creating a project enables Save Project, and closing it disables the action
                // again.
                Assert.True(ActionBase.Actions[typeof(SaveProjectAction)].Enabled);
                execute<NewTextFileAction>();
                TextFile notes = (TextFile)Application.Instance.SelectedItem;
                notes.TextEditor.TextAreaControl.TextArea.InsertString("some notes");
                notes.Filename = textPath;
                execute<SaveSelectedItemAction>();
                // The file is closed before the project is saved, yet the reopened project still
                // lists it.
                execute<CloseFileAction>();
                execute<SaveProjectAction>();
                execute<CloseProjectAction>();
                Assert.Null(Application.Instance.Project);
                Assert.False(ActionBase.Actions[typeof(SaveProjectAction)].Enabled);

                Project.OpenProject(projectPath);
                ItemBase item = Application.Instance.Project.Items.Single();
                Assert.IsType<TextFile>(item);
                Assert.Equal(textPath, item.Filename);
                // AddOpenItem both opens and selects the item, and its contents are then read back
                // from notes.txt.
                Application.Instance.AddOpenItem(item);
                Assert.Same(item, Application.Instance.SelectedItem);
                Assert.Equal("some notes", ((TextFile)item).Contents);
                execute<CloseFileAction>();
                execute<CloseProjectAction>();
            });
        }

        [Fact]
        public void AFileThatIsNotAProjectIsReportedAndNotOpened()
        {
            toad.Run(() =>
            {
                string path = Path.Combine(toad.Folder, "notes.xprj");
                // Plain text with the project extension, so OpenProject must reject it by its
                // contents.
                File.WriteAllText(path, "some notes");

                Assert.Equal("Error", messageBoxCaption(() => Project.OpenProject(path)));
                Assert.Null(Application.Instance.Project);
            });
        }
    }
}
