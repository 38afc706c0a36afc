/// <summary>
/// Store the build is sold through; APPLE falls back to the "ios" config keys.
/// </summary>
public enum BBMarketplace {
	APPLE,
	GOOGLEPLAY,
	AMAZON,
	NOOK,
	SAMSUNGINDIE,
	HUMBLE,
	STEAM
}
