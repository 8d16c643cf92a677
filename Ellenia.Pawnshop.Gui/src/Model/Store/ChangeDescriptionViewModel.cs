/*
 * Edits a stored item's description, category, type and picture in a dialog, then saves them
 * through the store service. Each Show overload copies fields from a StoreView or a Thing and
 * loads the picture by id before opening the dialog. OnValidate requires a non-blank description.
 * OnSaving passes the edited values, the ThingPicture and the current principal's name to
 * SetThingDescription. Each change to Image re-raises can-execute on both picture commands, so
 * exactly one of add or delete is enabled.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.Store;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
	public class ChangeDescriptionViewModel : DialogModel
	{
		private IStoreService _storeService;
		private IConfigurationService _configurationService;

		private BitmapSource _image;
		private string _description;
		private int _category;
		private int _type;

		#region Constructor

		public ChangeDescriptionViewModel() : base(new ChangeDescriptionView())
		{
			_storeService = ServiceLocator.GetService<IStoreService>();
			_configurationService = ServiceLocator.GetService<IConfigurationService>();

			ThingsCategories = _configurationService.GetThingCategories();

			// Add is enabled only while no image is shown and Delete only while one is, so
			// replacing a picture means deleting it first.
			AddPictureCommand = new DelegateCommand(OnAddPicture, () => Image == null);
			DeletePictureCommand = new DelegateCommand(OnDeletePicture, () => Image != null);
		}

		#endregion

		#region Public methods
		
		public bool Show(StoreView item)
		{
			Id = item.Id;
			Category = item.Category;
			Description = item.Description;
			Type = item.Type;
			// Type can be changed only for an item whose status is Sold; the Thing overload below
			// always forbids it.
			CanChangeType = item.Status == (int)ThingStatus.Sold;

			LoadPicture(item.IdPicture);

			return base.Show();
		}

		public bool Show(Thing item)
		{
			Id = item.Id;
			Category = item.Category;
			Description = item.Description;
			Type = item.Type;
			CanChangeType = false;

			LoadPicture(item.IdPicture);

			return base.Show();
		}

		/// <summary>
		/// With no picture id nothing is loaded, and Image and ThingPicture keep whatever they held
		/// before.
		/// </summary>
		private void LoadPicture(int? idPicture)
		{
			if (idPicture.HasValue)
			{
				ThingPicture = _storeService.LoadThingPicture(idPicture.Value);

				var image = new BitmapImage();

				using (var stream = new MemoryStream(ThingPicture.Body))
				{
					stream.Position = 0;

					image.BeginInit();
					image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
					// OnLoad decodes the whole stream during EndInit, which lets the MemoryStream
					// be disposed right after.
					image.CacheOption = BitmapCacheOption.OnLoad;
					image.UriSource = null;
					image.StreamSource = stream;
					image.EndInit();
				}

				// Freezing makes the decoded bitmap unmodifiable.
				image.Freeze();
				
				Image = image;
			}
		}

		#endregion

		#region Validation logic

		protected override bool OnValidate(int page)
		{
			this.Validate(() => Description, x => string.IsNullOrWhiteSpace(x), "Opis towaru jest wymagany");
			
			return base.OnValidate(page);
		}

		#endregion

		#region Saving logic

		protected override bool OnSaving()
		{
			// ThingPicture is null if no picture was loaded, added or deleted; after a delete it
			// holds a picture with a null Body.
			_storeService.SetThingDescription(Id, Description, Category, Type, ThingPicture, Thread.CurrentPrincipal.Identity.Name);

			return base.OnSaving();
		}

		#endregion

		#region Thing propterties

		private int Id { get; set; }

		private ThingPicture ThingPicture { get; set; }

		public IList<ThingCategory> ThingsCategories { get; set; }

		public BitmapSource Image
		{
			get { return _image; }
			set
			{
				SetProperty(ref _image, value, () => Image);
				DeletePictureCommand.RaiseCanExecuteCommand();
				AddPictureCommand.RaiseCanExecuteCommand();
			}
		}

		#endregion

		#region Add/Delete picture commands

		public DelegateCommand AddPictureCommand { get; set; }
		private void OnAddPicture()
		{
			var dialog = new OpenFileDialog
			{
				Filter = "Pliki obrazów (*.png,*.jpg)|*.png;*.jpg",
				InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonPictures)
			};

			var result = dialog.ShowDialog(this.View);

			if (result.HasValue && result.Value)
			{
				var image = new BitmapImage(new Uri(dialog.FileName));

				image.Freeze();

				var maxWidth = 450;
				// Wider images are scaled to 450 pixels wide, keeping the aspect ratio by integer
				// division, so a 900×600 file becomes 450×300; narrower ones are used as loaded.
				Image = image.PixelWidth > maxWidth ? CreateResizedImage(image, maxWidth, (maxWidth * image.PixelHeight) / image.PixelWidth, 1) : image;

				if (ThingPicture == null)
				{
					ThingPicture = new ThingPicture();
				}

				// The stored body is a JPEG re-encoding of the shown, possibly resized, image
				// rather than the file's bytes, and it replaces any previously loaded body.
				using (var stream = new MemoryStream())
				{
					var encoder = new JpegBitmapEncoder();

					encoder.Frames.Add(BitmapFrame.Create(Image));
					encoder.Save(stream);

					ThingPicture.Body = stream.GetBuffer();
				}
			}
		}

		private static BitmapSource CreateResizedImage(ImageSource source, int width, int height, int margin)
		{
			// The drawing is inset by margin on every side of a width×height target, so with
			// margin 1 the outer one-pixel border stays unpainted.
			var rect = new Rect(margin, margin, width - margin * 2, height - margin * 2);

			var group = new DrawingGroup();

			RenderOptions.SetBitmapScalingMode(group, BitmapScalingMode.HighQuality);
			group.Children.Add(new ImageDrawing(source, rect));

			var drawingVisual = new DrawingVisual();
			using (var drawingContext = drawingVisual.RenderOpen())
				drawingContext.DrawDrawing(group);

			// Rendering at 96 DPI makes the bitmap's pixel size equal the requested width and
			// height.
			var resizedImage = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Default);

			resizedImage.Render(drawingVisual);

			return resizedImage;
		}

		public DelegateCommand DeletePictureCommand { get; set; }
		private void OnDeletePicture()
		{
			// An existing ThingPicture is kept with a null Body rather than discarded, so OnSaving
			// still passes a picture object, now with no body.
			Image = null;

			if (ThingPicture == null)
			{
				ThingPicture = new ThingPicture();
			}
			ThingPicture.Body = null;
		}

		#endregion

		#region Others properties

		public string Description
		{
			get { return _description; }
			set { SetProperty(ref _description, value, () => Description); }
		}

		public int Category
		{
			get { return _category; }
			set { SetProperty(ref _category, value, () => Category); }
		}

		public int Type
		{
			get { return _type; }
			set { SetProperty(ref _type, value, () => Type); }
		}

		public bool CanChangeType { get; set; }

		/// <summary>
		/// A new dictionary is built on each read, mapping the two ThingType values to their
		/// display labels.
		/// </summary>
		public IDictionary<int, string> ThingTypes
		{
			get
			{
				return new Dictionary<int, string>
				{
					{(int)ThingType.New, "Nowy"},
					{(int)ThingType.Used, "Używany"},
				};
			}
		}
		#endregion
	}
}
