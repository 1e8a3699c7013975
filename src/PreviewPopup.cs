/*
 * Shows a borderless, topmost image preview near a screen point, half a second after ShowPreview
 * accepts a file by extension and size. The single instance comes from GetInstance. The preview is
 * served from a 16-entry least-recently-used cache keyed by ContentId. Otherwise it is loaded on a
 * background task from a temporary copy and scaled to fit. It is then shown on the UI thread
 * through BeginInvoke, unless a newer request has replaced it. HidePreview clears the request so
 * that pending work is dropped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

internal sealed class PreviewPopup : Form
{
	// Don't show larger image than this as it can cause CPU and memory lag when scaling
	private const long maximumImageSizeInBytes = 52428800;
	/// <summary>
	/// Matched against the file name's end, ignoring case.
	/// </summary>
	private readonly string[] supportedReadingFileTypeFilenameExtension =
		new[]
		{
			StringTable.Get(676),
			StringTable.Get(677),
			StringTable.Get(678),
			StringTable.Get(679),
			StringTable.Get(680),
			StringTable.Get(681),
			StringTable.Get(682),
			StringTable.Get(683)
		};
	// Cache the images we preview to avoid generating them every time
	private readonly List<KeyValuePair<int, Image>> imagesCache = new List<KeyValuePair<int, Image>>();

	/// <summary>
	/// The request awaiting display. Background results are compared with it before they are shown.
	/// </summary>
	private ResultEntry fileMetaData
	{
		get { return _fileMetaData; }
		set { _fileMetaData = value; }
	}

	private Point currentLocation
	{
		get { return _currentLocation; }
		set { _currentLocation = value; }
	}

	// Don't allow mouse and keyboard interaction to focus this form
	protected override bool ShowWithoutActivation
	{
		get { return true; }
	}

	private ResultEntry _fileMetaData;
	private Point _currentLocation;
	private const int imagesCacheSize = 16;
	private static PreviewPopup instance;
	private const int mouseCursorHeight = 24;
	private IContainer components;
	private PictureBox pictureBox;
	private Timer timerInstance;
	private Panel panel;

	public PreviewPopup()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Rejected files change nothing, so any earlier pending request stays.
	/// </summary>
	public void ShowPreview(ResultEntry fileMetaData, Point currentLocation)
	{
		if (supportedReadingFileTypeFilenameExtension.Any(extension => fileMetaData.Name.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
			&& fileMetaData.Size <= maximumImageSizeInBytes)
		{
			this.fileMetaData = fileMetaData;
			this.currentLocation = currentLocation;
			timerInstance.Start();
		}
	}

	public void HidePreview()
	{
		this.timerInstance.Enabled = false;
		this.Hide();
		fileMetaData = null;
	}

	/// <summary>
	/// Show then Hide creates the window handle, which BeginInvoke from the background task needs.
	/// </summary>
	public static PreviewPopup GetInstance()
	{
		if (instance == null)
		{
			instance = new PreviewPopup();
			instance.Show();
			instance.Hide();
		}

		return instance;
	}

	/// <summary>
	/// Index 0 is the least recently used entry. A miss yields the default pair, whose null Value
	/// tells displayPreview to load the image.
	/// </summary>
	private Image getCachedImage(int id)
	{
		var cachedImage = imagesCache.FirstOrDefault(entry => entry.Key == id);
		if (cachedImage.Key > 0) // If found
		{
			// Move the entry to the last position as the list is ordered from least recently used to most recently used
			if (imagesCache.Last().Key != cachedImage.Key)
			{
				imagesCache.Remove(cachedImage);
				imagesCache.Add(cachedImage);
			}
		}

		return cachedImage.Value;
	}

	public void ClearCache()
	{
		foreach (var cachedImage in imagesCache)
		{
			cachedImage.Value.Dispose();
		}
		imagesCache.Clear();
	}

	/// <summary>
	/// With 16 entries held, adding another removes and disposes the oldest.
	/// </summary>
	private void cacheImage(int id, Image image)
	{
		if (imagesCache.Count >= imagesCacheSize)
		{
			var first = imagesCache[0];
			imagesCache.RemoveAt(0);
			first.Value.Dispose();
		}

		imagesCache.Add(new KeyValuePair<int, Image>(id, image));
	}

	private void displayPreview(ResultEntry fileMetaData)
	{
		var cachedImage = getCachedImage(fileMetaData.ContentId);
		if (cachedImage != null)
		{
			showImage(cachedImage);
			MainWindow.Instance?.Activate();

			return;
		}

		// It's important to not load or draw the image on UI thread or the mouse cursor lags while scrolling!

		BackgroundTaskRunner.RunWithFaultLogging(
			delegate
			{
				var filePath = fileMetaData.FullPath;
				if (!FileCleaner.PathExists(PathHelper.GetPath(filePath)))
				{
					return;
				}

				using (var file = new TempFileHandle(PathHelper.GetPath(filePath)))
				{
					using (var sourceImage = Image.FromFile(file.CopyPath))
					{
						var screenWhereControlIsCurrentlyOn = Screen.AllScreens.FirstOrDefault(
							                                      screen => screen.Bounds.Contains(currentLocation))
						                                      ?? Screen.PrimaryScreen;

						// Example: for a 410x310 maximum with no padding on a 1920x1080 screen,
						// the limits are min(410, 936) by min(310, 516), so 410x310.
						var maxWidth = MaximumSize.Width - Padding.Horizontal;
						var maxHeight = MaximumSize.Height - Padding.Vertical;
						if (screenWhereControlIsCurrentlyOn != null)
						{
							maxWidth = Math.Min(maxWidth, screenWhereControlIsCurrentlyOn.Bounds.Width / 2 - mouseCursorHeight);
							maxHeight = Math.Min(maxHeight, screenWhereControlIsCurrentlyOn.Bounds.Height / 2 - mouseCursorHeight);
						}

						Image newImage;
						if (sourceImage.Width > maxWidth || sourceImage.Height > maxHeight)
						{
							// Example: a 2000x1000 image gets ratio min(0.205, 0.31) = 0.205 and
							// is scaled to 410x205.
							var ratio = Math.Min((double)maxWidth / sourceImage.Width, (double)maxHeight / sourceImage.Height);
							newImage = ImageScaler.Resize(
								sourceImage,
								(int)(sourceImage.Width * ratio),
								(int)(sourceImage.Height * ratio));
						}
						else
						{
							// A copy, so that the image outlives sourceImage and the temporary
							// file, which the using blocks dispose.
							newImage = new Bitmap(sourceImage);
						}

						BeginInvoke(
							new Action
							(
								delegate
								{
									// Compares the captured entry with the current request. An
									// image for a replaced request is disposed instead of cached.
									if (fileMetaData != this.fileMetaData)
									{
										newImage.Dispose();
										return; //If user is faster that generation of preview then don't show it
									}

									cacheImage(this.fileMetaData.ContentId, newImage);

									showImage(newImage);
								}
							));
					}
				}
			});
	}

	private void showImage(Image image)
	{
		pictureBox.Image = image;

		Size = pictureBox.Image.Size + new Size(Padding.Vertical, Padding.Horizontal);

		// Centers the preview horizontally above the cursor. If it would go past the top, the
		// preview moves down by its height plus 48, which lands its top 24 pixels below the point.
		// Example: Y=100 and height 310 give -234, then 124.
		Top = currentLocation.Y - Size.Height - mouseCursorHeight;
		Left = currentLocation.X - Size.Width / 2;

		if (Top < 0)
		{
			Top = Top + Height + 48;
		}

		Left = Math.Max(Left, 8); // Ensure control visibility on window

		Show();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Each tick stops the timer, which makes it a one-shot delay, and then previews the request if
	/// it is still set.
	/// </summary>
	private void InitializeComponent()
	{
		components = new Container();
		this.pictureBox = new PictureBox();
		this.timerInstance = new Timer(components);
		this.panel = new Panel();
		((ISupportInitialize)(this.pictureBox)).BeginInit();
		this.panel.SuspendLayout();
		this.SuspendLayout();
		// 
		// pictureBox
		// 
		this.pictureBox.Dock = DockStyle.Fill;
		this.pictureBox.Location = new Point(0, 0);
		this.pictureBox.Name = "pictureBox";
		this.pictureBox.Size = new Size(398, 308);
		this.pictureBox.TabIndex = 0;
		this.pictureBox.TabStop = false;
		// 
		// timer
		// 
		this.timerInstance.Interval = 500;
		this.timerInstance.Tick += delegate
		{
			timerInstance.Stop();
			if (fileMetaData == null)
			{
				return;
			}

			displayPreview(fileMetaData);
		};
		// 
		// panel
		// 
		this.panel.BorderStyle = BorderStyle.FixedSingle;
		this.panel.Controls.Add(this.pictureBox);
		this.panel.Dock = DockStyle.Fill;
		this.panel.Location = new Point(0, 0);
		this.panel.Name = "panel";
		this.panel.Size = new Size(400, 310);
		this.panel.TabIndex = 1;
		// 
		// PreviewPopup
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.BackColor = SystemColors.Info;
		this.ClientSize = new Size(400, 310);
		this.ControlBox = false;
		this.Controls.Add(this.panel);
		this.FormBorderStyle = FormBorderStyle.None;
		this.MaximizeBox = false;
		this.MaximumSize = new Size(410, 310);
		this.MinimizeBox = false;
		this.Name = StringTable.Get(675);
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.Manual;
		this.TopMost = true;
		((ISupportInitialize)(this.pictureBox)).EndInit();
		this.panel.ResumeLayout(false);
		this.ResumeLayout(false);
	}
}
