/*
 * Bundles a light with a captured intensity, rotation, colour, ambient and fog colour, so that
 * DayNight can blend two settings field by field.
 */
using UnityEngine;

public struct LightSetting
{
	public Light light;
	public float intensity;
	public Vector3 rotation;
	public Color color;
	public Color ambient;
	public Color fogColor;

	public LightSetting( Light _light, float _intensity, Vector3 _rotation, Color _color, Color _ambient, Color _fogColor)
	{
		light = _light;
		intensity = _intensity;
		rotation = _rotation;
		color = _color;
		ambient = _ambient;
		fogColor = _fogColor;
	}
}
