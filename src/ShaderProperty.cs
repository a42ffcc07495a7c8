/*
 * Names of the shader properties the game sets on its materials.
 */
namespace Planetbase
{
	public static class ShaderProperty
	{
		public const string Progress = "_Progress";
		public const string NormalTexName = "_BumpMap";
		public const string OpacityTexName = "_OpacityTex";
		public const string Tint = "_Tint";
		public const string EmissionColor = "_EmissionColor";
		public const string FillRatio = "_FillRatio";
		public const string Plugged = "_Plugged";
		public const string ScrollTex = "_ScrollTex";
		public const string SunPos = "_SunPos";
		public const string Outline = "_Outline";
	}
}
