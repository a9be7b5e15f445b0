/*
 * Lets the user pick an instrument category for a new task and opens that category's creation
 * form. The constructor builds one button per entry in Categories, each carrying its category in
 * Tag. A tap opens the form from CreateCreationForm in NEW mode, with no task and the group ID
 * given at construction. Only when that form closes with OK and a task does NewTask get set and
 * this form close with OK; back closes with Cancel. CreateCreationForm is also public through its
 * task overload, so other code opens view and edit forms through the same category switch.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Documenting;
using VALDENOR.Documenting.Common;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Documenting.Helper;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Documenting.Creation
{
    /// <summary>
    /// 新建任务时选择仪表类别：选中后打开该类别的创建窗体，创建成功则 NewTask 为新任务并以 OK 关闭。
    /// CreateCreationForm 按任务类别给出查看/编辑/新建用的窗体。
    /// </summary>
    public class CategoryForm : ucForm
    {
        // The categories that have a creation form.
        private static readonly InstrumentCategory[] Categories = new InstrumentCategory[]
        {
            InstrumentCategory.PressureTransmitter,
            InstrumentCategory.PressureSwitch,
        };

        private ucTitleBar titleBar;
        private ucIconButton btnBack;
        private Image _background = ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// Passed unchanged to every creation form opened from here.
        /// </summary>
        private Guid _groupID;

        /// <summary>
        /// Stays null unless a creation form returned OK with a task; read it only after this form
        /// closes with OK.
        /// </summary>
        public TTask NewTask { get; private set; }

        public CategoryForm(Guid groupID)
        {
            _groupID = groupID;
            SuspendLayout();
            titleBar = new ucTitleBar();
            titleBar.Location = new Point(0, 0);
            titleBar.Title = StringsManager.GetString("Task_Category");
            titleBar.Tapped += delegate(object sender, EventArgs e)
            {
                if (ucTitleBar.OnCallControlCenter != null)
                    ucTitleBar.OnCallControlCenter(this);
            };
            titleBar.Parent = this;

            for (int i = 0; i < Categories.Length; i++)
            {
                ucButton btn = new ucButton();
                // Buttons stack 90 pixels apart from y = 160, so the two categories sit at 160 and
                // 250, each 80 pixels high.
                btn.Location = new Point(150, 160 + i * 90);
                btn.Size = new Size(500, 80);
                btn.Border = true;
                btn.Image = DocumentHelper.GetInstrumentSmallImageByCategory(Categories[i]);
                btn.ImageBeforeTextLeftMargin = 20;
                btn.Text = DocumentHelper.GetCategoryName(Categories[i]);
                // Tag carries the category so the shared tap handler knows which button was
                // pressed.
                btn.Tag = Categories[i];
                btn.Tapped += new EventHandler(btnCategory_Tapped);
                btn.Parent = this;
            }

            btnBack = new ucIconButton();
            btnBack.Location = new Point(0, 664);
            btnBack.Size = new Size(800, 136);
            btnBack.Image = ImagesManager.General.Back;
            btnBack.Tapped += delegate(object sender, EventArgs e) { DialogResult = DialogResult.Cancel; };
            btnBack.Parent = this;

            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.None;
            Name = "CategoryForm";
            Text = "CategoryForm";
            ResumeLayout(false);
        }

        private void btnCategory_Tapped(object sender, EventArgs e)
        {
            InstrumentCategory category = (InstrumentCategory)(sender as Control).Tag;
            using (InstrumentInfoForm form = CreateCreationForm(category, null, CreationMode.NEW, _groupID))
            {
                // A creation form closed any other way, or with OK but no task, leaves this form
                // open so another category can be chosen.
                if (form.ShowDialog() == DialogResult.OK && form.RefTask != null)
                {
                    NewTask = form.RefTask;
                    DialogResult = DialogResult.OK;
                }
            }
        }

        /// <summary>
        /// The form that shows (VIEW), edits (EDIT) or creates (NEW) a task of the task's category.
        /// A category without its own form gets the plain instrument form.
        /// </summary>
        public static InstrumentInfoForm CreateCreationForm(TTask task, CreationMode mode, Guid groupID)
        {
            // The category is read from the task itself, so task must not be null here.
            return CreateCreationForm(task.Category, task, mode, groupID);
        }

        private static InstrumentInfoForm CreateCreationForm(InstrumentCategory category, TTask task, CreationMode mode, Guid groupID)
        {
            string title = DocumentHelper.GetCategoryName(category);
            switch (category)
            {
                case InstrumentCategory.PressureTransmitter:
                    return new TransmitterForm(title, mode, task, groupID);
                case InstrumentCategory.PressureSwitch:
                    return new SwitchForm(title, mode, task, groupID);
                // Categories without a case get the plain form; the buttons never reach this
                // branch, only the task overload can.
                default:
                    return new InstrumentInfoForm(title, mode, task, groupID);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Black in the background image is the transparent colour key, and the arc bitmaps are
            // drawn after it.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}
