/// <summary>
/// Two resolution modes, LOW (the default value 0) and HIGH.
/// </summary>
public enum BBResolutionMode {
	LOW,
	HIGH
}
