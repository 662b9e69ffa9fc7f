/*
 * Builds a vertical column of round icon buttons for the map: each entry of the base class's
 * button list becomes one transparent image button in its own row of a single-column grid, and
 * tapping a button runs that entry's action. InitContent adds rows and buttons to the grid created
 * in InitLayout, so InitLayout has to run first.
 */
using System;
using System.Collections.Generic;
using BravoVo.Util;
using Xamarin.Forms;
using Com.Mentz.Common.Efa.Views;
using Com.Mentz.Common.Extensions;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Views;
using Application = Xamarin.Forms.Application;

namespace BravoVo.Views
{
	public class RALSATOMapButtonView : MapButtonView
	{
		/// <summary>
		/// Icon width and height. It also sets the corner radius through integer division, so 40
		/// gives 40 / 3 = 13.
		/// </summary>
		protected int _buttonSize = 40;

		public RALSATOMapButtonView(List<KeyValuePair<string,Action>> buttonList) : base(buttonList)
		{
		}

		protected override void InitLayout()
		{
			_wrapperGrid = new Grid
			{
				Padding = new Thickness(10, 4, 10, 4),
				HorizontalOptions = LayoutOptions.Start,
				ColumnSpacing = 5
			};
		}

		protected override void InitContent()
		{
			int row = 0;
			foreach (KeyValuePair<string, Action> entry in _buttonList)
			{
				// Each entry gets its own auto-height row, so three entries fill rows 0, 1 and 2
				// of column 0, each sized to its button.
				_wrapperGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				MentzButton button = GetButtonView(entry.Key, entry.Value);
				_wrapperGrid.Children.Add(button, 0, row);
				row++;
			}

			Content = _wrapperGrid;
		}

		protected override MentzButton GetButtonView(string iconPath, Action action)
		{
			Image image = new Image
			{
				Source = ImageHelper.GetImageSource(iconPath),
				WidthRequest = _buttonSize,
				HeightRequest = _buttonSize
			};

			var button = new MentzButton(image, MentzButton.ButtonShape.ROUNDED)
			{
				FillColor = Color.Transparent,
				BorderColor = Color.Transparent,
				Stroke = (int)Application.Current.Resources["MapButtonStroke"],
				BorderRadius = _buttonSize/3,
				MentzButtonMargin = 5
			};
			button.Clicked += (s, e) =>
			{
				action.Invoke();
			};

			// The automation id ends with the icon path, so two entries with the same path get the
			// same id.
			button.SetAutomationProperties("MapButtonView.View.Button" + iconPath);

			return button;
		}
	}
}
