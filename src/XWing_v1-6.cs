/*
 * Picks a mode from the command-line switches the system passes to a screen saver. A switch
 * starting with "/c" shows the about form. "/p" followed by a window handle sizes the animation to
 * that window and embeds it there. Anything else runs the animation full-screen. The form's link
 * opens by reading the browser command registered for HTML files and starting that program with
 * the link text as its argument.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;
using Microsoft.Win32;

namespace XWing
{
	/// <summary>
	/// Settings form that informs the user how to proceed.
	/// </summary>
	public class SettingsForm : Form
	{
		private FlowLayoutPanel homepageFlowLayout;
		private Label homepageLabel1;
		private LinkLabel homepageLink;
		private FlowLayoutPanel allFlowLayout;
		private Label homepageLabel2;
		private Label titleLabel;
		private FlowLayoutPanel homepageBoxFlowLayout;
		private Panel titlePanel;
		private FlowLayoutPanel okButtonFlowLayout;
		private TextBox creditsTextBox;
		private Panel createdPanel;
		private Label createdLabel;
		private Button okButton;

		/// <summary>
		/// Constructor that composes individual GUI components to form a settings form.
		/// </summary>
		public SettingsForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Reads the default value of the HTML-file open command and returns the text between its
		/// first pair of double quotes; a command of "\"C:\b.exe\" \"%1\"" yields C:\b.exe. Without the
		/// key, its default value or a quoted path in it, there is no browser path and null is returned.
		/// </summary>
		private string getDefaultBrowserPath()
		{
			using (RegistryKey browser = Registry.ClassesRoot.OpenSubKey("htmlfile\\shell\\open\\command", false))
			{
				string commandLine = browser == null ? null : (string) browser.GetValue(null, null);
				string[] commandParts = (commandLine ?? "").Split(new char[] { '\"' });
				string defaultBrowserPath = commandParts.Length > 1 ? commandParts[1] : null;
				return defaultBrowserPath;
			}
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
			homepageFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
			homepageLabel1 = new System.Windows.Forms.Label();
			homepageLink = new System.Windows.Forms.LinkLabel();
			homepageLabel2 = new System.Windows.Forms.Label();
			allFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
			titleLabel = new System.Windows.Forms.Label();
			homepageBoxFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
			createdPanel = new System.Windows.Forms.Panel();
			createdLabel = new System.Windows.Forms.Label();
			creditsTextBox = new System.Windows.Forms.TextBox();
			okButtonFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
			okButton = new System.Windows.Forms.Button();
			titlePanel = new System.Windows.Forms.Panel();
			homepageFlowLayout.SuspendLayout();
			allFlowLayout.SuspendLayout();
			createdPanel.SuspendLayout();
			okButtonFlowLayout.SuspendLayout();
			this.SuspendLayout();
			// homepageFlowLayout
			// 
			this.homepageFlowLayout.AutoSize = true;
			this.homepageFlowLayout.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.homepageFlowLayout.Controls.Add(this.homepageLabel1);
			this.homepageFlowLayout.Controls.Add(this.homepageLink);
			this.homepageFlowLayout.Controls.Add(this.homepageLabel2);
			this.homepageFlowLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.homepageFlowLayout.Font = new System.Drawing.Font("Kootenay", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.homepageFlowLayout.Location = new System.Drawing.Point(5, 319);
			this.homepageFlowLayout.Margin = new System.Windows.Forms.Padding(5);
			this.homepageFlowLayout.Name = "homepageFlowLayout";
			this.homepageFlowLayout.Size = new System.Drawing.Size(576, 19);
			this.homepageFlowLayout.TabIndex = 2;
			// 
			// homepageLabel1
			// 
			this.homepageLabel1.AutoSize = true;
			this.homepageLabel1.Font = new System.Drawing.Font("Kootenay", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.homepageLabel1.Location = new System.Drawing.Point(3, 0);
			this.homepageLabel1.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.homepageLabel1.Name = "homepageLabel1";
			this.homepageLabel1.Size = new System.Drawing.Size(33, 17);
			this.homepageLabel1.TabIndex = 0;
			this.homepageLabel1.Text = "Visit";
			// 
			// homepageLink
			// 
			this.homepageLink.AutoSize = true;
			this.homepageLink.Font = new System.Drawing.Font("Kootenay", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.homepageLink.Location = new System.Drawing.Point(36, 0);
			this.homepageLink.Margin = new System.Windows.Forms.Padding(0);
			this.homepageLink.Name = "homepageLink";
			this.homepageLink.Size = new System.Drawing.Size(274, 17);
			this.homepageLink.TabIndex = 2;
			this.homepageLink.TabStop = true;
			this.homepageLink.Text = "http://www.screensavers.example";
			this.homepageLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.homepageLink_LinkClicked);
			// 
			// homepageLabel2
			// 
			this.homepageLabel2.AutoSize = true;
			this.homepageLabel2.Location = new System.Drawing.Point(310, 0);
			this.homepageLabel2.Margin = new System.Windows.Forms.Padding(0);
			this.homepageLabel2.Name = "homepageLabel2";
			this.homepageLabel2.Size = new System.Drawing.Size(264, 17);
			this.homepageLabel2.TabIndex = 4;
			this.homepageLabel2.Text = "for more free animated 3D screen savers!";
			// 
			// allFlowLayout
			// 
			this.allFlowLayout.AutoSize = true;
			this.allFlowLayout.Controls.Add(this.titleLabel);
			this.allFlowLayout.Controls.Add(homepageBoxFlowLayout);
			this.allFlowLayout.Controls.Add(createdPanel);
			this.allFlowLayout.Controls.Add(creditsTextBox);
			this.allFlowLayout.Controls.Add(homepageFlowLayout);
			this.allFlowLayout.Controls.Add(okButtonFlowLayout);
			this.allFlowLayout.Controls.Add(titlePanel);
			this.allFlowLayout.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.allFlowLayout.Location = new System.Drawing.Point(0, 0);
			this.allFlowLayout.Name = "allFlowLayout";
			this.allFlowLayout.Size = new System.Drawing.Size(586, 388);
			this.allFlowLayout.TabIndex = 4;
			// 
			// titleLabel
			// 
			this.titleLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.titleLabel.Font = new System.Drawing.Font("Kootenay", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.titleLabel.Location = new System.Drawing.Point(3, 0);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
			this.titleLabel.Size = new System.Drawing.Size(580, 38);
			this.titleLabel.TabIndex = 4;
			this.titleLabel.Text = "XWing Screen Saver";
			this.titleLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// homepageBoxFlowLayout
			// 
			this.homepageBoxFlowLayout.AutoSize = true;
			this.homepageBoxFlowLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.homepageBoxFlowLayout.Location = new System.Drawing.Point(3, 41);
			this.homepageBoxFlowLayout.Name = "homepageBoxFlowLayout";
			this.homepageBoxFlowLayout.Size = new System.Drawing.Size(580, 0);
			this.homepageBoxFlowLayout.TabIndex = 5;
			// 
			// createdPanel
			// 
			this.createdPanel.Controls.Add(this.createdLabel);
			this.createdPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.createdPanel.Location = new System.Drawing.Point(3, 47);
			this.createdPanel.Name = "createdPanel";
			this.createdPanel.Size = new System.Drawing.Size(580, 23);
			this.createdPanel.TabIndex = 17;
			// 
			// createdLabel
			// 
			this.createdLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.createdLabel.Font = new System.Drawing.Font("Kootenay", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.createdLabel.Location = new System.Drawing.Point(0, 0);
			this.createdLabel.Name = "createdLabel";
			this.createdLabel.Size = new System.Drawing.Size(580, 23);
			this.createdLabel.TabIndex = 18;
			this.createdLabel.Text = "Created by Martin Pelletix 2009";
			this.createdLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// creditsTextBox
			// 
			this.creditsTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.creditsTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.creditsTextBox.Font = new System.Drawing.Font("Kootenay", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.creditsTextBox.Location = new System.Drawing.Point(3, 76);
			this.creditsTextBox.Multiline = true;
			this.creditsTextBox.Name = "creditsTextBox";
			this.creditsTextBox.ReadOnly = true;
			this.creditsTextBox.Size = new System.Drawing.Size(580, 235);
			this.creditsTextBox.TabIndex = 14;
			this.creditsTextBox.TabStop = false;
			this.creditsTextBox.Text = resources.GetString("creditsTextBox.Text");
			// 
			// okButtonFlowLayout
			// 
			this.okButtonFlowLayout.AutoSize = true;
			this.okButtonFlowLayout.Controls.Add(this.okButton);
			this.okButtonFlowLayout.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.okButtonFlowLayout.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.okButtonFlowLayout.Location = new System.Drawing.Point(3, 346);
			this.okButtonFlowLayout.Name = "okButtonFlowLayout";
			this.okButtonFlowLayout.Size = new System.Drawing.Size(580, 33);
			this.okButtonFlowLayout.TabIndex = 12;
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(498, 3);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(79, 27);
			this.okButton.TabIndex = 13;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// titlePanel
			// 
			this.titlePanel.AutoSize = true;
			this.titlePanel.Location = new System.Drawing.Point(3, 385);
			this.titlePanel.Name = "titlePanel";
			this.titlePanel.Size = new System.Drawing.Size(0, 0);
			this.titlePanel.TabIndex = 8;
			// 
			// SettingsForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.AutoSize = true;
			this.ClientSize = new System.Drawing.Size(586, 388);
			this.Controls.Add(this.allFlowLayout);
			this.Font = new System.Drawing.Font("Kootenay", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About XWing Screen Saver";
			this.Load += new System.EventHandler(this.SettingsWindow_Load);
			homepageFlowLayout.ResumeLayout(false);
			homepageFlowLayout.PerformLayout();
			allFlowLayout.ResumeLayout(false);
			allFlowLayout.PerformLayout();
			createdPanel.ResumeLayout(false);
			okButtonFlowLayout.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void okButton_Click(object source, EventArgs triggeredEvent)
		{
			// In "/c" mode this is the form passed to Application.Run, so closing it also ends the
			// process.
			Close();
		}

		private void SettingsWindow_Load(object sender, EventArgs triggeredEvent)
		{
		}

		private void homepageLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs triggeredEvent)
		{
			// The link's visible text is the address that is opened, so editing the text changes
			// the destination.
			string targetUrl = (sender as LinkLabel).Text;
			string defaultBrowserPath = getDefaultBrowserPath();
			if (defaultBrowserPath != null)
				Process.Start(defaultBrowserPath, targetUrl);
		}
	}

	internal static class Program
	{
		//variables
		private static ScreenSaver screenSaver; //screen saver object passed from main

		//looking up window dimensions by handle (idle, full-screen size, not preview size)
		[DllImport("user32.dll", EntryPoint = "GetWindowRect")]
		private static extern IntPtr GetWindowRect(
			IntPtr windowHandle, //window handle
			int[] windowRectangle //window rectangle
			);

		//embedding one window in another
		[DllImport("user32.dll", EntryPoint = "SetParent")]
		private static extern IntPtr SetParent(
			IntPtr childHandle, //child window handle
			IntPtr parentHandle //parent window handle
			);

		private static void Main(string[] arguments) //main entry point
		{
			// StartsWith also accepts forms such as "/c:1234" that carry a handle after the
			// switch.
			if(arguments.Length == 1 && arguments[0].StartsWith("/c")) //command-line switch to launch configuration dialog box
			{
				Application.Run(new SettingsForm()); //run settings form within the application context
			}
			else if(arguments.Length == 2 && arguments[0].Equals("/p")) //command-line switch to launch preview in separate window
			{
				// long.Parse throws if the argument after "/p" is not a number.
				long previewHandle = long.Parse(arguments[1]); //long value of preview window handle, specified after /p
				IntPtr previewWindowHandle = (IntPtr) previewHandle; //transform long value to object that can be used by the framework
				int[] previewWindowRectangle = new int[4]; //preview window geometry as [left, top, right, bottom] array
				// The array receives [left, top, right, bottom], so a rectangle of 10,20,162,132
				// gives a 152 by 112 animation below.
				GetWindowRect(previewWindowHandle, previewWindowRectangle); //retrieve preview window dimensions from operating system

        		//run animation until the user stops it, using this parent window
        		using(screenSaver = new ScreenSaver(true, (previewWindowRectangle[2] - previewWindowRectangle[0]), (previewWindowRectangle[3] - previewWindowRectangle[1])))
				{
					// Reparenting happens after construction, so the window handle exists, and
					// before Run, so the animation draws inside the preview.
					SetParent(screenSaver.Window.Handle, previewWindowHandle); //embed window of animation into supplied parent window
					screenSaver.Run(); //begin game play
				}
			}
			else //classic screen saver mode (full-screen)
			{
				// The parameterless constructor covers no arguments and every unrecognised switch.
				using(screenSaver = new ScreenSaver())
				{
					screenSaver.Run(); //begin game play
				}
			}
		}
	}
}
