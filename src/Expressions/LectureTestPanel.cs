/*
 * Builds the settings panel for the test of the lecture selected in the navigator, and keeps that
 * test's settings and the controls in step in both directions. InitializeComponents stacks two
 * wrapping rows: combo boxes, number inputs and the time-limit picker go in the first row, and
 * check boxes go in the second. UpdateInfo reads the selected lecture's test into the controls, or
 * hides the whole panel when the lecture is not a test. Each control's user event calls a matching
 * On... handler. That handler writes the single changed value to the test returned by
 * GetCurrentTest, which is looked up again on every edit. ResizeLayout caps the row width so the
 * controls wrap to fit the host.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Expressions
{
    ///检测相关问题设置界面
    class LectureTestPanel : Editor.ViewBase, Editor.IEditorSection
    {
        ///配置界面
        private Control rootPanel;
        ///第一行的空间列表
        private FlowLayoutPanel firstRow;
        ///第二行的空间列表
        private FlowLayoutPanel secondRow;

        ///@level 检测相关问题的业务逻辑编辑接口
        private Editor.IMainView mainView;
        ///@level 设置当前课节播放后测试题号
        private Adapters.ComboField questionNumberBox;
        ///@level 设置当前课节播放后测试时间限制
        private DateTimePicker durationPicker;
        ///@level 设置测试类型
        private Adapters.ComboField testModeBox;
        ///@level 设置当前课节播放后测试可获得总分
        private Adapters.TextInput obtainableMarkBox;
        ///@level 设置当前课节播放后测试的及格分数
        private Adapters.TextInput passMarkBox;
        ///@level 设置是否可以重试
        private CheckBox retakeCheckBox;
        ///@level 设置是否是否打乱题目顺序
        private CheckBox shuffleQuestionCheckBox;
        ///@level 设置是否打乱选项顺序
        private CheckBox shuffleOptionCheckBox;
        ///@level 是否开启聊天机器人
        private CheckBox chatBotCheckBox;
        ///组件栅格值
        private const int GridSpacing = 8;
        ///每个组件长度
        private int itemWidth = 250;

        ///课节相关问题设置的构造函数
        public LectureTestPanel(Editor.IMainView view)
        {
            // The view is only stored here; the handlers reach the selected lecture through it
            // later, when an edit happens.
            mainView = view;
            InitializeComponents();
        }

        ///@text 初始化课节相关问题的面板组件
        private void InitializeComponents()
        {
            // The root stacks the rows top to bottom and, with GrowAndShrink, sizes itself to
            // their content.
            rootPanel = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            firstRow = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.LeftToRight,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            secondRow = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.LeftToRight,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            // The order the rows are added in puts the fields above the check boxes.
            rootPanel.Controls.Add(firstRow);
            rootPanel.Controls.Add(secondRow);
            // This narrower width applies only to the time picker and its host; the other controls
            // use itemWidth.
            int width = 200;
            Padding margin = new Padding(GridSpacing);
            // AddComboBox places the box in firstRow, so the first row holds question number, test
            // mode, obtainable mark and pass mark in call order, and the duration host is appended
            // last.
            questionNumberBox = AddComboBox(Localization.StringTable.QuestionNumberLabel(), new string[]{
                Localization.StringTable.QuestionNumberOption1(),
                Localization.StringTable.QuestionNumberOption2(),
                Localization.StringTable.CachedText230(),
                Localization.StringTable.QuestionNumberOption4(),
                Localization.StringTable.QuestionNumberOption5(),
                Localization.StringTable.QuestionNumberOption6(),
                Localization.StringTable.QuestionNumberOption7() }, Dialogs.ValidationRules.CreateRequiredField(), new System.Action<string>(OnQuestionNumberChanged), Localization.StringTable.CachedText54());
            // DropDown lets the user type a value that is not in the list; the TextUpdate handler
            // in AddComboBox then commits typed text whenever it is valid.
            questionNumberBox.GetComboBox().DropDownStyle = ComboBoxStyle.DropDown;
            // The picker only carries a time: OnDurationChanged keeps its time of day as the
            // duration in seconds and ignores the date.
            durationPicker = Editor.ControlFactory.CreateDatePicker(width, 0, 0);
            durationPicker.Margin = margin;
            Adapters.FieldHost durationHost = App.Search.ComboFactory.CreateFieldHost(Localization.StringTable.TimeLimitLabel(), width, 80, 4);
            durationHost.SetContent(durationPicker);
            // TextChanged also fires when UpdateInfo assigns Value, which writes the loaded
            // duration straight back to the current test.
            durationPicker.TextChanged += OnDurationChanged;
            testModeBox = AddComboBox(Localization.StringTable.TestModeLabel(), Content.LectureTestAttribute.GetTestModes(), null, new System.Action<string>(OnModeChanged), Localization.StringTable.CachedText54());
            // Obtainable mark is limited to integers from 1 to 1000 and pass mark to 1 to 100. The
            // handlers that call Convert.ToInt32 run only after IsValid returns true.
            obtainableMarkBox = AddNumberInput(Localization.StringTable.ObtainableMarkLabel(), Dialogs.ValidationRules.CreateIntegerField(Localization.StringTable.NumberFieldName(), 1, 1000), new System.Action<string>(OnObtainableMarkChanged), Localization.StringTable.CachedText54());
            passMarkBox = AddNumberInput(Localization.StringTable.PassMarkLabel(), Dialogs.ValidationRules.CreateIntegerField(Localization.StringTable.NumberFieldName(), 1, 100), new System.Action<string>(OnPassMarkChanged), Localization.StringTable.CachedText54());
            firstRow.Controls.Add(durationHost);
            // Each AddCheckBox call appends to secondRow, so the check boxes appear in this order.
            retakeCheckBox = AddCheckBox(Localization.StringTable.RetakeLabel(), new System.Action<bool>(OnRetakeChanged));
            shuffleQuestionCheckBox = AddCheckBox(Localization.StringTable.ShuffleQuestionLabel(), new System.Action<bool>(OnShuffleQuestionChanged));
            shuffleOptionCheckBox = AddCheckBox(Localization.StringTable.ShuffleOptionLabel(), new System.Action<bool>(OnShuffleOptionChanged));
            chatBotCheckBox = AddCheckBox(Localization.StringTable.EnableChatBotLabel(), new System.Action<bool>(OnChatBotChanged));
        }

        ///@text 添加一个开关控件
        private CheckBox AddCheckBox(string label, System.Action<bool> onChanged)
        {
            CheckBox checkBox = Editor.ControlFactory.CreateCheckBox(label, itemWidth, 0, 0, false);
            checkBox.Margin = new Padding(GridSpacing);
            // Click, not CheckedChanged, is used so that setting Checked from UpdateInfo does
            // not write back into the test.
            checkBox.Click += (sender, args) =>
            {
                // Checked is read when Click is raised; with the default WinForms AutoCheck, it
                // already holds the new, toggled state.
                onChanged?.Invoke(checkBox.Checked);
            };
            secondRow.Controls.Add(checkBox);
            return checkBox;
        }

        ///@text 添加一个组合框控件
        private Adapters.ComboField AddComboBox(string label, string[] items, App.Search.BindingSource rules, System.Action<string> onSelected, string defaultText = "")
        {
            Adapters.ComboField comboField = App.Search.ComboFactory.CreateComboField(label, itemWidth, 80, 4);
            // SelectionChangeCommitted fires on a user pick from the list and TextUpdate on user
            // typing, so programmatic Text changes do not reach onSelected.
            System.EventHandler commit = (sender, args) =>
            {
                // Text that fails the rules is not forwarded, so the test keeps its last valid
                // value until the input becomes valid again.
                if (comboField.IsValid())
                {
                    onSelected?.Invoke(comboField.GetValue());
                }
            };
            comboField.GetComboBox().SelectionChangeCommitted += commit;
            comboField.GetComboBox().TextUpdate += commit;
            comboField.SetRules(rules);
            comboField.GetComboBox().Items.AddRange(items);
            comboField.Margin = new Padding(GridSpacing);
            // The default text is shown until UpdateInfo replaces it with the loaded value.
            comboField.GetComboBox().Text = defaultText;
            firstRow.Controls.Add(comboField);
            return comboField;
        }

        ///@text 添加一个数字输入框控件
        private Adapters.TextInput AddNumberInput(string label, App.Search.BindingSource rules, System.Action<string> onTextChanged, string defaultText = "")
        {
            Adapters.TextInput textInput = App.Search.ComboFactory.CreateTextInput(label, itemWidth, 80, 4);
            // KeyUp fires on every key release, so typing "85" writes 8 and then 85. Text assigned
            // in code raises no KeyUp, so UpdateInfo does not write its values back.
            textInput.GetTextBox().KeyUp += (sender, args) =>
            {
                if (textInput.IsValid())
                {
                    onTextChanged?.Invoke(textInput.GetValue());
                }
            };
            textInput.SetRules(rules);
            textInput.GetTextBox().Text = defaultText;
            textInput.Margin = new Padding(GridSpacing);
            firstRow.Controls.Add(textInput);
            return textInput;
        }

        ///@text 获取当前课节设置的课节相关问题数据
        private Content.LectureTestAttribute GetCurrentTest()
        {
            // Because this runs on each edit, a value lands on whichever lecture is selected at
            // that moment, not on the one UpdateInfo last displayed.
            return mainView.GetNavigator().GetSelectedLecture().GetTest();
        }

        ///@text 获取设置界面
        public Control GetControl()
        {
            return rootPanel;
        }

        ///@text 设置下拉组合框控件和数字输入框控件宽度
        public void ResizeLayout(int width, int height)
        {
            // A height of 0 leaves the height unlimited, while the width cap makes the
            // left-to-right rows wrap onto new lines.
            firstRow.MaximumSize = new Size(width, 0);
            secondRow.MaximumSize = new Size(width, 0);
        }

        ///@text 显示当前课节课节相关问题数据
        public void UpdateInfo()
        {
            Dialogs.LectureItem lecture = mainView.GetNavigator().GetSelectedLecture();
            // Hiding the panel and returning early leaves the controls holding the previous
            // lecture's values until a test lecture is shown again.
            if (!lecture.IsTest())
            {
                rootPanel.Visible = false;
                return;
            }
            rootPanel.Visible = true;
            Content.LectureTestAttribute test = lecture.GetTest();
            // Programmatic Text and Checked assignments below do not raise the user events wired
            // above, so loading does not write back. The duration picker is the exception noted
            // earlier.
            questionNumberBox.GetComboBox().Text = test.QuestionNumber;
            durationPicker.Value = TimeConverter.SecondsToDateTime(test.Duration);
            testModeBox.GetComboBox().Text = test.Mode;
            obtainableMarkBox.GetTextBox().Text = test.ObtainableMark.ToString();
            passMarkBox.GetTextBox().Text = test.PassMark.ToString();
            retakeCheckBox.Checked = test.Retake;
            shuffleQuestionCheckBox.Checked = test.ShuffleQuestion;
            shuffleOptionCheckBox.Checked = test.ShuffleOption;
            chatBotCheckBox.Checked = test.EnableChatBot;
        }

        ///@text 设置课节相关问题的测试题号
        private void OnQuestionNumberChanged(string value)
        {
            GetCurrentTest().QuestionNumber = value;
        }

        ///@text 设置课节相关问题的课节测试时间限制
        private void OnDurationChanged(object sender, System.EventArgs args)
        {
            // A picker time of 00:45:00 yields 2700 seconds. Because only TimeOfDay is used, the
            // stored duration always falls between 0 and 86399.
            GetCurrentTest().Duration = (int)durationPicker.Value.TimeOfDay.TotalSeconds;
        }

        ///@text 设置课节相关问题的测试类型
        private void OnModeChanged(string value)
        {
            GetCurrentTest().Mode = value;
        }

        ///@text 设置课节相关问题的测试可获得总分
        private void OnObtainableMarkChanged(string value)
        {
            // Convert.ToInt32 throws on text that is not an integer; it is reached only after the
            // input's rules have accepted the text.
            GetCurrentTest().ObtainableMark = System.Convert.ToInt32(value);
        }

        ///@text 设置课节相关问题的及格分数
        private void OnPassMarkChanged(string value)
        {
            GetCurrentTest().PassMark = System.Convert.ToInt32(value);
        }

        ///@text 设置课节相关问题的是否可以重试
        private void OnRetakeChanged(bool value)
        {
            GetCurrentTest().Retake = value;
        }

        ///@text 设置课节相关问题的是否打乱题目顺序
        private void OnShuffleQuestionChanged(bool value)
        {
            GetCurrentTest().ShuffleQuestion = value;
        }

        ///@text 设置课节相关问题的是否打乱选项顺序
        private void OnShuffleOptionChanged(bool value)
        {
            GetCurrentTest().ShuffleOption = value;
        }

        ///@text 设置课节相关问题的是否开启生成式聊天机器人
        private void OnChatBotChanged(bool value)
        {
            GetCurrentTest().EnableChatBot = value;
        }
    }
}
