/*
 * Plays an APNG animation in a WPF Image control by precomposing every frame into a full-canvas
 * GDI+ bitmap, then swapping those bitmaps in on a DispatcherTimer. Play loads the file from an
 * application resource or from disk, InitImages builds the frame list, and TimerTick walks it
 * using each frame's own delay. Pause, Resume and Reset share the frame index and playthrough
 * counter. A still image is rendered once and no timer is created.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Threading;
using RalsaFen.Animations.ImageHandling.APNG;
using Frame = RalsaFen.Animations.ImageHandling.APNG.Frame;
using Point = System.Drawing.Point;

namespace RalsaFen.Animations.Controls
{
	/// <summary>
	///     A class for rendering APNG files, as WPF does not support them by itself.
	/// </summary>
	internal class APNGPlayer
	{
		private readonly List<Bitmap> _images;
		private readonly System.Windows.Controls.Image _imgContainer;
		private APNG _apngFile;
		private uint _playthroughs;
		private int _currentFrameNumber;
		private DispatcherTimer _timer;

		public bool IsPlaying { get; private set; }

		public APNGPlayer(System.Windows.Controls.Image container)
		{
			_imgContainer = container;
			_currentFrameNumber = 0;
			_images = new List<Bitmap>();
			_playthroughs = 0;
		}

		public void Play(string path, Origin origin = Origin.Resource)
		{
			if (IsPlaying)
				return;

			var apng = origin switch
			{
				Origin.Resource => LoadAPNGFromResource(path),
				Origin.File => LoadAPNGFromFile(path),
				_ => throw new ArgumentOutOfRangeException(nameof(origin), origin, null)
			};

			Play(apng);
		}

		private static APNG LoadAPNGFromFile(string path)
		{
			using Stream stream = File.OpenRead(path);
			APNG result = new ();
			result.Load(stream);
			return result;
		}

		private static APNG LoadAPNGFromResource(string path)
		{
			StreamResourceInfo info = Application.GetResourceStream(new Uri(path, UriKind.RelativeOrAbsolute));
			if (info == null)
			{
				// A missing resource yields an empty APNG instead of an exception.
				return new APNG();
			}
			APNG result = new ();

			using Stream stream = info.Stream;
			result.Load(stream);
			return result;
		}

		public void Play(APNG png)
		{
			if (IsPlaying)
				return;

			_apngFile = png;
			InitImages();
			IsPlaying = true;

			if (!_apngFile.IsAnimated)
			{
				Render(_images[0]);
				return;
			}

			_timer = new DispatcherTimer
			{
				Interval = TimeSpan.FromMilliseconds(_apngFile.GetFrame(0).Milliseconds)
			};

			_timer.Tick += TimerTick;
			// Ticking by hand shows frame 0 at once instead of after one interval; the tick also
			// sets the interval to frame 0's delay and moves the index to 1.
			TimerTick(null, EventArgs.Empty);
			Start();
		}

		public void Pause()
		{
			if (!IsPlaying)
				return;

			Stop();
			IsPlaying = false;
		}

		public void Reset()
		{
			// Reset only acts while paused, so the next Resume starts again from frame 0 with a
			// fresh play count.
			if (IsPlaying)
				return;

			_playthroughs = 0;
			_currentFrameNumber = 0;
		}

		public void Resume()
		{
			if (IsPlaying)
				return;

			Start();
			IsPlaying = true;
		}

		private void InitImages()
		{
			_images.Clear();

			if (!_apngFile.IsAnimated)
			{
				_images.Add(_apngFile.ToBitmap());
				return;
			}

			Bitmap imgTotal = new ((int)_apngFile.Width, (int)_apngFile.Height);
			Bitmap prevImage = null;

			ImageRender.RenderNextFrame(imgTotal, Point.Empty, _apngFile.ToBitmap(0), Frame.BlendOperation.SOURCE);
			// A copy is stored because imgTotal keeps being drawn over by later frames.
			_images.Add(new Bitmap(imgTotal));

			for (int i = 1; i < _apngFile.FrameCount; i++)
			{
				// The dispose step uses the previous frame's operation, because a frame's dispose
				// operation takes effect after it is shown and before the next frame is drawn.
				Frame currFrame = _apngFile.GetFrame(i - 1);
				Bitmap prev = (prevImage == null) ? null : new Bitmap(prevImage);
				// Frames marked PREVIOUS skip the snapshot, so a run of them keeps restoring the
				// same earlier canvas.
				if (currFrame.DisposeOp != Frame.DisposeOperation.PREVIOUS)
				{
					prevImage = new Bitmap(imgTotal);
				}

				ImageRender.DisposeBuffer(imgTotal,
					new Rectangle(Convert.ToInt32(currFrame.XOffset), Convert.ToInt32(currFrame.YOffset),
						Convert.ToInt32(currFrame.Width), Convert.ToInt32(currFrame.Height)), currFrame.DisposeOp, prev);

				// Composing images.
				Frame img = _apngFile.GetFrame(i);
				ImageRender.RenderNextFrame(imgTotal,
					new Point(Convert.ToInt32(img.XOffset), Convert.ToInt32(img.YOffset)), _apngFile.ToBitmap(i),
					img.BlendOp);

				_images.Add(new Bitmap(imgTotal));
			}

			_images.TrimExcess();
		}

		private void Render(Bitmap src)
		{
			try
			{
				// Re-encoding as PNG turns the GDI+ bitmap into something a WPF BitmapImage can
				// read.
				MemoryStream msImage = new ();
				src.Save(msImage, System.Drawing.Imaging.ImageFormat.Png);

				BitmapImage bmpImage = new ();
				bmpImage.BeginInit();
				msImage.Seek(0, SeekOrigin.Begin);
				bmpImage.StreamSource = msImage;
				bmpImage.EndInit();

				_imgContainer.Source = bmpImage;
			}
			catch
			{
			}
		}

		private void TimerTick(object sender, EventArgs e)
		{
			// A MaxPlays of 0 loops forever; once the limit is reached, ticks change nothing while
			// the timer keeps running.
			if ((_apngFile.MaxPlays == 0) || (_playthroughs < _apngFile.MaxPlays))
			{
				NextImage();

				Frame img = _apngFile.GetFrame(_currentFrameNumber);
				// The next tick waits for the delay of the frame just shown.
				_timer.Interval = TimeSpan.FromMilliseconds(img.Milliseconds);
				_currentFrameNumber++;
			}
		}

		private void NextImage()
		{
			// Passing the last frame counts one playthrough before the index wraps.
			if (_currentFrameNumber >= _apngFile.FrameCount)
			{
				_playthroughs++;
				_currentFrameNumber = GetFinalFrameAfterAnimationFinished();
			}

			Render(_images[_currentFrameNumber]);
		}


		private void Start()
		{
			_timer?.Start();
		}

		internal void Stop()
		{
			_timer?.Stop();
		}

		private int GetFinalFrameAfterAnimationFinished()
		{
			if (_apngFile.MaxPlays == 0)
				return 0;

			// With 3 frames and MaxPlays 2, the first wrap (count 1) returns 0 and the second
			// (count 2) returns 2, so the last frame stays on screen.
			return _playthroughs < _apngFile.MaxPlays ? 0 : _apngFile.FrameCount - 1;
		}
	}
}
