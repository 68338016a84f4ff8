/*
 * Builds a floating panel that compares each question's stored value with the tagger's value, in
 * one of two modes chosen by isAiMode: levels or topics. The constructor fills items, wires the
 * QuestionTagger events and builds the controls. When the WebView2 is ready, the callback opens
 * the section, starts tagging for questions that lack a value, and saves. Tagger batches and
 * completion save the workspace, and a stop re-enables the review button and redraws through
 * InitializeContent. Toolbar entries apply or clear values on the active question, or on every
 * item, after a confirmation dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using App.Search;
using Adapters;
using Dialogs;
using Editor;
using Expressions;
using Localization;

namespace App.Validation
{
	/// <summary>
	/// 题目AI数据审阅组件
	/// </summary>
	internal partial class ReviewPanel : FloatingPanelBase
	{
		#region Attributes

		/// <summary>
		/// 是否只读
		/// </summary>
		public bool IsReadOnly()
		{
			// Read-only state lives in isPreview; while it is set, SetItems and InitializeContent
			// leave currentPath alone, so the item list is not reloaded when the active document's
			// folder changes.
			return isPreview;
		}

		/// <summary>
		/// 设置是否只读
		/// </summary>
		public void SetReadOnly(bool value)
		{
			isPreview = value;
		}
		#endregion

		#region Construction

		/// <summary>
		/// 使用指定的题目数据和组件可见性初始化新实例
		/// </summary>
		/// <param name="Owner">持有此组件的界面</param>
		/// <param name="variables">要审阅的题目列表</param>
		/// <param name="useAItable">是否使用AI数据</param>
		public ReviewPanel(IWorkspaceView Owner, List<QuizQuestion> variables, bool useAItable, bool IsAI = false) : base()
		{
			// items and currentPath get starting values before SetItems runs, so an empty starting
			// list still leaves an empty item list and a path for InitializeContent to compare
			// against.
			items = new List<QuizQuestion>();
			currentPath = StringTable.CachedText54();
			labelPrefix = StringTable.tv_useTable();

			// 初始化数据界面
			workspace = Owner;
			// Read-only is set before SetItems because SetItems reads it to decide whether to take
			// currentPath from the first question.
			this.SetReadOnly(IsAI);

			// 初始化数据表
			this.SetItems(variables, useAItable);

			// 创建标注任务
			taskRunner = new QuestionTagger();
			// Tagger events come back to this panel: each batch and the final completion save the
			// workspace, a stop restores the button and redraws, and error text becomes a
			// notification.
			taskRunner.BatchTagged += new Action<List<QuizQuestion>>(this.OnBatchTagged);
			taskRunner.Completed += new Action<List<QuizQuestion>>(OnTaggingCompleted);
			taskRunner.Stopped += new Action(OnStopped);
			taskRunner.ErrorReported += new Action<string>(this.OnTaskMessage);

			// 初始化界面
			InitializeLayout();
		}

		/// <summary>
		/// 更新题目列表
		/// </summary>
		/// <param name="variables"></param>
		/// <param name="useAItable"></param>
		public void SetItems(List<QuizQuestion> variables, bool useAItable)
		{
			// Mode and label prefix change even for an empty list, and in that case items keeps
			// its previous contents; e.g. an empty list with useAItable true switches to level
			// mode while the old questions stay.
			isAiMode = useAItable;
			labelPrefix = useAItable ? StringTable.tv_useAITable() : StringTable.tv_useTable();

			// 空列表
			if (variables.Count == 0)
			{
				return;
			}

			//更新路径
			if (!IsReadOnly())
			{
				// The first question's folder becomes currentPath, which InitializeContent
				// compares with the active document's folder to decide whether to reload.
				currentPath = variables[0].GetDocument().FolderPath();
			}

			//重置列表
			items = new List<QuizQuestion>();

			//更新题目列表
			foreach (QuizQuestion var in variables)
			{
				// Questions are copied into a fresh list, so later changes to the caller's list do
				// not reach the panel.
				items.Add(var);
			}
		}

		/// <summary>
		/// 构建界面
		/// </summary>
		private void InitializeLayout()
		{
			//创建面板容器
			panel = new Panel();

			// loadingIndex is the 4-pixel left margin and the gap between header controls, which
			// are chained by Right: arrow at 4, summary badge 4 past the arrow's right edge,
			// change badge 4 past that, then the review button.
			int loadingIndex = 4;
			//	菜单按钮
			checkBox = ControlFactory.CreateAnchoredArrowButton(0, 0);
			checkBox.Left = loadingIndex;
			panel.Controls.Add(checkBox);
			//	已审阅数量标签
			summaryLabel = ControlFactory.CreateBadge(StringTable.tv_totalVar(), ThemeColors.LightBorderColor, null);
			summaryLabel.Left = checkBox.Right + loadingIndex;
			summaryLabel.Padding = new Padding(8);
			summaryLabel.AutoSize = true;
			panel.Controls.Add(summaryLabel);
			//	变更数量标签
			detailLabel = ControlFactory.CreateBadge(StringTable.vc_totalAIVar(), ThemeColors.TabColor, null);
			detailLabel.Left = summaryLabel.Right + loadingIndex;
			detailLabel.Padding = new Padding(8);
			detailLabel.AutoSize = true;
			panel.Controls.Add(detailLabel);
			//	审阅按钮
			int buttonWidth = 90;
			int buttonHeight = 32;
			// The button starts with the same text that UpdateCounts shows while the tagger is
			// busy.
			reviewButton = ControlFactory.CreateRoundButton(StringTable.CachedText207(), buttonWidth, buttonHeight, detailLabel.Right + loadingIndex, 0, ThemeColors.HoverColor, null);
			panel.Controls.Add(reviewButton);

			//	创建浏览器控件
			webView = ControlFactory.CreateWebView2(new Action<WebView2, bool>(this.OnWebViewReady));
			webView.Left = loadingIndex;
			// The browser sits below the summary badge; OnPanelResize keeps this top offset and
			// the left margin when sizing it.
			webView.Top = summaryLabel.Bottom;
			panel.Controls.Add(webView);

			//将容器添加进组件容器中
			SetContent(panel);

			//响应窗口改变尺寸
			panel.Resize += this.OnPanelResize;

			UpdateLayout();

			//响应组件释放
			AddHandler(new Action(OnDisposing));

			//工具栏
			toolbar = new ActionMenu();
			//应用数据
			toolbar.AddItem(StringTable.ApplyData(), ContentEditor.Properties.Resources.apply, ApplyCurrentItem, Keys.None);
			//应用全部数据
			toolbar.AddItem(StringTable.ApplyAIData(), ContentEditor.Properties.Resources.apply, ApplyAll, Keys.None);
			//清除数据
			toolbar.AddItem(StringTable.ClearData(), ContentEditor.Properties.Resources.clear, ClearCurrentItem, Keys.None);
			//清除全部数据
			toolbar.AddItem(StringTable.CachedText163(), ContentEditor.Properties.Resources.clear, ClearAll, Keys.None);
			//同时应用两类数据
			toolbar.AddItem(StringTable.bodyAIBuildLevel(), ContentEditor.Properties.Resources.apply, ApplyBothAll, Keys.None);

			// Click handlers are attached after the toolbar exists, since the arrow handler shows
			// that toolbar.
			checkBox.Click += this.OnArrowClick;
			reviewButton.Click += this.OnReviewButtonClick;
		}

		/// <summary>
		/// 应用当前题目的数据
		/// </summary>
		private void ApplyCurrentItem()
		{
			// Acts on the active panel's current question, which need not be in items; nothing
			// changes unless that question has a value in the current mode and the dialog is
			// confirmed, and only then are the value applied and the workspace saved.
			string caption = StringTable.rn_applyData() + labelPrefix + StringTable.rn_applyDataDetail();

			// 获取当前题目
			QuizQuestion item = workspace.GetActivePanel().CurrentItemContent();

			// 检查是否有数据
			if (!item.HasAIValue(isAiMode))
			{
				ControlFactory.ShowMessageDialog(StringTable.rn_notAIVariable() + labelPrefix, caption, StringTable.CachedText54(), null, null);
				return;
			}

			ControlFactory.ShowMessageDialog(StringTable.rn_applyDataValue() + labelPrefix + StringTable.rn_applyDataBefore() + labelPrefix + StringTable.rn_applyDataAfter(),
				caption, StringTable.rn_ApplyNow(), dialog =>
				{
					item.ApplyAIValue(isAiMode);
					workspace.SaveChanges();
				}, null);
		}

		/// <summary>
		/// 应用全部题目的数据
		/// </summary>
		private void ApplyAll()
		{
			// With no items only a notice appears; otherwise unit takes one text for more than one
			// item and another for one, the message is formatted with prefix, unit, count, unit,
			// and OnApplyConfirmed runs on confirmation.
			int count = items.Count;
			string CaptionInfomation = StringTable.rn_applyData() + labelPrefix + StringTable.rn_applyAllDetail();

			if (count == 0)
			{
				ControlFactory.ShowMessageDialog(StringTable.rn_noVarSelect(), CaptionInfomation, StringTable.CachedText54(), null, null);
				return;
			}
			string unit = count > 1 ? StringTable.CachedText101() : StringTable.CachedText54();

			ControlFactory.ShowMessageDialog(string.Format(StringTable.rn_applyValue(), labelPrefix, unit, count, unit),
				CaptionInfomation, StringTable.rn_ApplyNow(), this.OnApplyConfirmed, null);
		}

		/// <summary>
		/// 同时应用全部题目的两类数据
		/// </summary>
		private void ApplyBothAll()
		{
			int count = items.Count;
			string CaptionInfomation = StringTable.rn_applyBothCaption();

			if (count == 0)
			{
				ControlFactory.ShowMessageDialog(StringTable.rn_noVarSelect(), CaptionInfomation, StringTable.CachedText54(), null, null);
				return;
			}
			string unit = count > 1 ? StringTable.CachedText101() : StringTable.CachedText54();

			// This message is formatted with unit, unit, count, unit and no labelPrefix;
			// confirming runs OnApplyBothConfirmed, which applies both modes to every item.
			ControlFactory.ShowMessageDialog(string.Format(StringTable.rn_applyBothValue(), unit, unit, count, unit),
				CaptionInfomation, StringTable.rn_ApplyNow(), this.OnApplyBothConfirmed, null);
		}

		/// <summary>
		/// 清除当前题目的数据
		/// </summary>
		private void ClearCurrentItem()
		{
			string caption = StringTable.rn_clearData() + labelPrefix + StringTable.rn_applyDataDetail();

			// Same flow as ApplyCurrentItem, except the confirmation callback clears the current
			// mode's value instead of applying it.
			QuizQuestion item = workspace.GetActivePanel().CurrentItemContent();

			//检查是否有数据
			if (!item.HasAIValue(isAiMode))
			{
				ControlFactory.ShowMessageDialog(StringTable.rn_notAIVariable() + labelPrefix, caption, StringTable.CachedText54(), null, null);
				return;
			}

			ControlFactory.ShowMessageDialog(StringTable.rn_clearDataValue() + labelPrefix + StringTable.rn_clearDataAfter(),
				caption, StringTable.rn_ApplyNow(), dialog =>
				{
					item.ClearAIValue(isAiMode);
					workspace.SaveChanges();
				}, null);
		}

		/// <summary>
		/// 清除全部题目的数据
		/// </summary>
		private void ClearAll()
		{
			string CaptionInfomation = StringTable.rn_clearData() + labelPrefix + StringTable.rn_clearAllDetail();
			int count = items.Count;

			if (count == 0)
			{
				ControlFactory.ShowMessageDialog(StringTable.rn_noVarSelect(), CaptionInfomation, StringTable.CachedText54(), null, null);
				return;
			}
			string unit = count > 1 ? StringTable.CachedText101() : StringTable.CachedText54();

			// On confirmation OnClearConfirmed clears the current mode's value on every item,
			// whether or not it has one.
			ControlFactory.ShowMessageDialog(string.Format(StringTable.rn_clearAllValue(), labelPrefix, unit, count, unit),
				CaptionInfomation, StringTable.rn_ApplyNow(), this.OnClearConfirmed, null);
		}

		/// <summary>
		/// 显示审阅区域
		/// </summary>
		private void ShowReviewSection()
		{
			// The prompt gets InitializeContent as its callback, and the section opens under the
			// same title key that Show and the status item use to find it.
			workspace.ShowActionPrompt(this.InitializeContent, StringTable.rn_buildAILevel());
			workspace.OpenSection(StringTable.rn_buildAILevel(), this);
		}

		/// <summary>
		/// 刷新数据
		/// </summary>
		public override void InitializeContent()
		{
			// 非只读、路径已变化且没有任务在执行时
			if (!IsReadOnly() && !currentPath.Equals(workspace.GetActivePanel().CurrentItemData().FolderPath()) && !IsWorking())
			{
				// 进行更新
				SetItems(workspace.GetActivePanel().CurrentItemData().Questions(), isAiMode);
			}

			//刷新计数
			UpdateCounts();

			// 当前题目
			QuizQuestion variable = workspace.GetActivePanel().CurrentItemContent();
			// The hover caption is set before the membership checks, so it names the current
			// question even when the page shows only the not-in-list or no-value text.
			this.ShowHoverItem(variable);
			// 检查是否在列表中
			if (!items.Contains(variable))
			{
				// 仅显示文本
				webView.CoreWebView2.NavigateToString(QuestionFormatter.WrapWithClass(QuestionFormatter.FormatPadded(StringTable.tv_NoVarInfo(), 24), StringTable.CachedText54()));
				return;
			}

			// 检查是否有数据
			if (!variable.HasAIValue(isAiMode))
			{
				webView.CoreWebView2.NavigateToString(QuestionFormatter.WrapWithClass(QuestionFormatter.FormatPadded(StringTable.tv_notAIVarInfo(), 24), StringTable.CachedText54()));
				return;
			}

			// The page has one title block per side: in level mode stored Level then AILevel, with
			// 0 shown as the no-value text; in topic mode stored topics then AI topics, with an
			// empty array shown as its own text. Example: Level 2 and AILevel 3 give two blocks
			// formatted with 2 and 3.
			string Infomation = StringTable.CachedText54();
			Infomation += QuestionFormatter.WrapBlock(StringTable.tv_TableTitle() + labelPrefix);
			if (isAiMode)
			{
				if (variable.Level == 0)
				{
					Infomation += StringTable.rn_noAI();
				}
				else
				{
					Infomation += string.Format(StringTable.tv_AILevel(), variable.Level);
				}

				Infomation += QuestionFormatter.WrapBlock(StringTable.tv_TreeTitle() + labelPrefix);

				if (variable.AILevel == 0)
				{
					Infomation += StringTable.rn_noAI();
				}
				else
				{
					Infomation += string.Format(StringTable.tv_AILevel(), variable.AILevel);
				}
			}
			else
			{
				//		当前主题
				string[] columns = variable.GetTopics(false);
				if (columns.Length == 0)
				{
					Infomation += StringTable.tv_nextPackage();
				}
				else
				{
					Infomation += (StringTable.op_startList() + string.Join(StringTable.rn_comma(), columns) + StringTable.op_endList());
				}

				//		AI主题
				Infomation += QuestionFormatter.WrapBlock(StringTable.tv_TreeTitle() + labelPrefix);

				string[] columns2 = variable.GetAITopics();
				if (columns2.Length == 0)
				{
					Infomation += StringTable.tv_nextPackage();
				}
				else
				{
					Infomation += (StringTable.op_startList() + string.Join(StringTable.rn_comma(), columns2) + StringTable.op_endList());
				}
			}

			Infomation = QuestionFormatter.WrapWithClass(Infomation, StringTable.CachedText54());
			webView.CoreWebView2.NavigateToString(Infomation);
		}

		/// <summary>
		/// 对尚无数据的题目执行标注
		/// </summary>
		private void RunTagging()
		{
			// Only questions without a value in the current mode are sent; if there are none, no
			// status item is added and the tagger is not restarted.
			if (items.Count == 0)
			{
				return;
			}

			List<QuizQuestion> list = new List<QuizQuestion>();
			foreach (QuizQuestion variable in items)
			{
				if (!variable.HasAIValue(isAiMode))
				{
					list.Add(variable);
				}
			}

			//没有需要标注的题目
			if (list.Count == 0)
			{
				return;
			}

			// 显示执行状态
			StatusPanel.GetInstance().AddItem(StringTable.scriptRunning() + labelPrefix, ContentEditor.Properties.Resources.ai, Lib.ItemAlignment.Center, StringTable.rn_buildAILevel());

			// 执行标注
			taskRunner.ClearQuestions();
			// Tags and version come from the workspace of the first pending question's document
			// and are used for the whole list.
			Notebook notebook = list[0].GetDocument().Workspace;
			taskRunner.Load(list, notebook.GetTags(), notebook.GetVersion());
			taskRunner.BatchSize = AppSettings.pageLimit;
			taskRunner.Restart();
		}
		#endregion

		#region Events

		/// <summary>
		/// 当一批题目标注完成时
		/// </summary>
		/// <param name="variables">题目列表</param>
		private void OnBatchTagged(List<QuizQuestion> variables)
		{
			// 提交变更
			workspace.SaveChanges();
		}

		/// <summary>
		/// 当标注全部完成时
		/// </summary>
		/// <param name="variables">题目列表</param>
		private void OnTaggingCompleted(List<QuizQuestion> variables)
		{
			// 执行完成后提交变更
			StatusPanel.GetInstance().RemoveItem(StringTable.rn_buildAILevel());
			// Completion removes the status item and saves, but unlike OnStopped it does not
			// redraw or touch the button.
			workspace.SaveChanges();
		}

		/// <summary>
		/// 当标注停止时
		/// </summary>
		private void OnStopped()
		{
			// Re-enables the button that OnReviewButtonClick disabled on a stop request, then
			// removes the status item and redraws counts and page through InitializeContent.
			reviewButton.Enabled = true;

			// 恢复状态
			StatusPanel.GetInstance().RemoveItem(StringTable.rn_buildAILevel());
			InitializeContent();
		}

		/// <summary>
		/// 当标注任务抛出提示时
		/// </summary>
		/// <param name="tip">提示文本</param>
		private void OnTaskMessage(string tip)
		{
			NotificationHelper.ShowNotification(StringTable.tv_TreeTitle() + labelPrefix + StringTable.rn_error(), tip, null);
		}

		/// <summary>
		/// 刷新计数和按钮文本
		/// </summary>
		private void UpdateCounts()
		{
			// 初始化数据
			reviewedCount = 0;
			// reviewedCount counts items with a value in the current mode; changedCount counts
			// those whose value differs (Level vs AILevel, or topics not matching). Example: 5
			// items, 3 with values, one with Level 2 and AILevel 3 show 3 of 5 and 1, and the
			// button stays visible since 3 < 5.
			changedCount = 0;

			foreach (QuizQuestion variable in items)
			{
				if (variable.HasAIValue(isAiMode))
				{
					reviewedCount += 1;

					if (isAiMode)
					{
						if (variable.Level != variable.AILevel)
						{
							changedCount += 1;
						}
					}
					else
					{
						if (!variable.AITopicsMatch())
						{
							changedCount += 1;
						}
					}
				}
			}

			// 刷新数字文本和状态
			summaryLabel.Text = string.Format(StringTable.vc_selectedCount(), reviewedCount, items.Count);
			detailLabel.Text = string.Format(StringTable.vc_notMatchTreeVar(), changedCount);

			// 还有未标注的题目时显示按钮
			reviewButton.Visible = reviewedCount < items.Count;

			// 检查是否正在执行
			if (taskRunner.IsBusy)
			{
				// The busy check comes first; when idle, the rebuild text appears only while
				// unreviewed items remain, and once all are reviewed the button is hidden with its
				// text left unchanged.
				reviewButton.Text = StringTable.CachedText207();
				return;
			}

			if (reviewedCount != items.Count)
			{
				reviewButton.Text = StringTable.rn_rebulidVarlist();
			}
		}

		/// <summary>
		/// 显示当前题目
		/// </summary>
		private void ShowHoverItem(QuizQuestion variable)
		{
			popupForm.Text = StringTable.tv_TreeTitle() + labelPrefix + StringTable.vc_MouseOn() + variable.GetPathOrNumber();
		}
		#endregion

		#region Function

		/// <summary>
		/// 获取指定索引上的题目状态
		/// </summary>
		/// <param name="Index">索引值</param>
		/// <returns></returns>
		public override DisplayOptions CreateModel(int Index)
		{
			// The index refers to the active document's Questions() list, not to items. With no
			// value, default options are returned; level mode marks a match when Level equals
			// AILevel and shows both numbers, and topic mode uses AITopicsMatch.
			QuizQuestion variable = workspace.GetActivePanel().CurrentItemData().Questions()[Index];

			//无数据
			if (!variable.HasAIValue(isAiMode))
			{
				return new DisplayOptions();
			}

			if (isAiMode)
			{
				return new DisplayOptions(true, variable.Level == variable.AILevel, string.Format(StringTable.vc_bodyVarInfo(), variable.Level, variable.AILevel));
			}

			return new DisplayOptions(true, variable.AITopicsMatch(), StringTable.CachedText54());
		}

		/// <summary>
		/// 是否有任务正在执行
		/// </summary>
		/// <returns></returns>
		public bool IsWorking()
		{
			// InitializeContent and Show both check this before replacing the item list.
			return taskRunner.IsBusy;
		}
		#endregion

		#region Destructor

		/// <summary>
		/// 销毁事件
		/// </summary>
		private void DisposeResources()
		{
			// Disposal sets the tagger's AutoAdvance flag, the same step a stop request takes,
			// before releasing the browser and the popup.
			taskRunner.AutoAdvance = true;

			// 释放浏览器控件
			webView.Dispose();

			// 释放提示栏
			popupForm.Dispose();
		}
		#endregion

		#region Unit Functions

		/// <summary>
		/// 使用指定的题目数据显示审阅界面
		/// </summary>
		/// <param name="variables">题目列表</param>
		/// <param name="useAItable">是否使用AI数据</param>
		public static void Show(IWorkspaceView Owner, List<QuizQuestion> variables, bool useAItable, bool IsAI = false)
		{
			// 如果界面实例已经存在了则直接更新数据
			if (Owner.IsSectionVisible(StringTable.rn_buildAILevel()))
			{
				// An open section is reused: while it is tagging, the new list is dropped;
				// otherwise read-only, mode and items are replaced and the workspace saved, with
				// no redraw and no new tagging run here.
				ReviewPanel wm = Owner.FindSection(StringTable.rn_buildAILevel()) as ReviewPanel;
				if (wm.IsWorking())
				{
					return;
				}
				wm.SetReadOnly(IsAI);
				wm.SetItems(variables, useAItable);
				Owner.SaveChanges();
				return;
			}

			// 不存在实例则创建一个新的
			new ReviewPanel(Owner, variables, useAItable, IsAI);
		}
		#endregion

		#region Event Executions

		/// <summary>
		/// 响应浏览器控件初始化完成
		/// </summary>
		private void OnWebViewReady(WebView2 HtmlView, bool Initial)
		{
			// 初始化失败
			if (!Initial)
			{
				// On a failed browser start only a message appears: the section is not opened,
				// tagging never starts and nothing is saved.
				ControlFactory.ShowMessageDialog(StringTable.rn_initFail(), StringTable.rn_initFailDetail(),
					StringTable.CachedText54(), null, null);
				return;
			}

			// 显示审阅区域
			ShowReviewSection();

			// 执行标注
			RunTagging();

			// 提交变更
			workspace.SaveChanges();
		}

		/// <summary>
		/// 响应矫正界面尺寸
		/// </summary>
		private void OnPanelResize(object sender, EventArgs e)
		{
			// Width keeps the left margin on both sides and height fills below the header; e.g. a
			// 400×300 panel with left 4 and top 40 gives a 392×260 browser.
			webView.Width = panel.Width - webView.Left * 2;
			webView.Height = panel.Height - webView.Top;
		}

		/// <summary>
		/// 响应组件释放
		/// </summary>
		private void OnDisposing()
		{
			DisposeResources();
		}

		/// <summary>
		/// 响应菜单按钮
		/// </summary>
		private void OnArrowClick(object sender, EventArgs e)
		{
			// 在按钮下方显示工具栏
			toolbar.ShowBelow(checkBox, true);
		}

		/// <summary>
		/// 响应审阅按钮
		/// </summary>
		private void OnReviewButtonClick(object sender, EventArgs e)
		{
			// 如果正在执行,则停止
			if (taskRunner.IsBusy)
			{
				// A click during tagging sets AutoAdvance and disables the button until OnStopped
				// enables it again.
				taskRunner.AutoAdvance = true;
				// 按钮不可点击
				reviewButton.Enabled = false;

				return;
			}

			// When idle, tagging starts for items without a value and the counts are refreshed
			// right away.
			RunTagging();
			UpdateCounts();
		}

		#endregion

		#region Child Events

		/// <summary>
		/// 当应用全部题目的数据时
		/// </summary>
		/// <param name="args">对话框</param>
		private void OnApplyConfirmed(ModalDialog args)
		{
			foreach (QuizQuestion variable in items)
			{
				variable.ApplyAIValue(isAiMode);
			}

			// 提交变更
			workspace.SaveChanges();
		}

		/// <summary>
		/// 当同时应用全部题目的两类数据时
		/// </summary>
		/// <param name="args">对话框</param>
		private void OnApplyBothConfirmed(ModalDialog args)
		{
			foreach (QuizQuestion variable in items)
			{
				variable.ApplyAIValue(isAiMode);
				// Each item gets both mode values, the current mode first.
				variable.ApplyAIValue(!isAiMode);
			}

			// 提交变更
			workspace.SaveChanges();
		}

		/// <summary>
		/// 当清除全部题目的数据时
		/// </summary>
		/// <param name="args">对话框</param>
		private void OnClearConfirmed(ModalDialog args)
		{
			foreach (QuizQuestion variable in items)
			{
				variable.ClearAIValue(isAiMode);
			}

			// 提交变更
			workspace.SaveChanges();
		}
		#endregion
	}
}
