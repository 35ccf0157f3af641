/*
 * Sets up and tears down the default lighting of a HelixToolkit SharpDX viewport, and converts
 * survey points to WPF points. AddDefaultLights adds an ambient light and a white directional
 * light whose direction is data-bound to the viewport camera's look direction, so the light turns
 * with the camera. RemoveDefaultLights undoes this: it removes every Light3D item, detaches it and
 * clears its direction binding.
 */
using HelixToolkit.Wpf.SharpDX;
using ProjectSally.Converter;
using SharpDX;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace ProjectSally
{
	internal static class D3DExtentions
	{
		internal static void AddDefaultLights(this Viewport3DX viewport, bool addReverseLight = false)
		{
			// Add lights
			var ambientLight = new AmbientLight3D { Color = Color.LightGray };
			Light3D directionalLight = new DirectionalLight3D { Color = Color.White };

			// Because the binding's source is the viewport itself, each change of
			// Camera.LookDirection re-runs the converter and updates the light's direction.
			var binding = new Binding()
			{
				Path = new System.Windows.PropertyPath("Camera.LookDirection"),
				Source = viewport,
				Converter = new Vector3DToVector3Converter()
			};

			BindingOperations.SetBinding(directionalLight, DirectionalLight3D.DirectionProperty, binding);

			viewport.Items.Add(ambientLight);
			viewport.Items.Add(directionalLight);

			if (addReverseLight)
			{
				// The optional second light binds to the same camera path through a negating
				// converter, so it points opposite the look direction.
				Light3D reverseLight = new DirectionalLight3D { Color = Color.White };

				var binding2 = new Binding()
				{
					Path = new System.Windows.PropertyPath("Camera.LookDirection"),
					Source = viewport,
					Converter = new Vector3DToNegativeVector3Converter()
				};
				BindingOperations.SetBinding(reverseLight, DirectionalLight3D.DirectionProperty, binding2);

				viewport.Items.Add(reverseLight);
			}
		}

		/// <summary>
		/// A survey point as a WPF 3D point.
		/// </summary>
		internal static System.Windows.Media.Media3D.Point3D ToPoint3D(this Logicross.Calc.Xyz xyz)
		{
			return new System.Windows.Media.Media3D.Point3D(xyz.X, xyz.Y, xyz.Z);
		}

		internal static void RemoveDefaultLights(this Viewport3DX viewport)
		{
			if (viewport is null)
				return;

			// 初期化したライトを全部消す
			var removeCandidates = new List<Light3D>();
			// Lights are gathered into a separate list first, because removing items from
			// viewport.Items while enumerating it would invalidate the enumerator.
			foreach (var item in viewport.Items)
			{
				if (item is Light3D light)
					removeCandidates.Add(light);
			}

			removeCandidates.ForEach(light =>
			{
				viewport.Items.Remove(light);
				light.Detach();
				BindingOperations.ClearBinding(light, Light3D.DirectionProperty);
			});
		}
	}
}
