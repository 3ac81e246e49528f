/*
 * Provides stateless static helpers: forgiving parsing of settings strings with fallbacks, time
 * and text formatting, coroutine animations that scale and tilt a transform and then restore it,
 * and recursive walks over a transform tree. The tree walks build on each other: the generic
 * component collector feeds the bounds, layer and renderer-visibility helpers. The pose copy first
 * records a source tree by name into a dictionary, then applies it to a destination tree. The
 * animation methods return IEnumerator and advance one frame per yield, so they must be run as
 * coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public static class GarletecUtils {
	/// <summary>
	/// Matching ignores case, so "YES" and "True" both give true; any other text gives
	/// defaultValue. s must not be null, because ToLower is called on it first.
	/// </summary>
	public static bool ParseBool(string s, bool defaultValue) {
		switch(s.ToLower()) {
		case "true":
		case "yes":
		case "1":
			return true;
		case "false":
		case "no":
		case "0":
			return false;
		default:
			return defaultValue;
		}
	}
	
	/// <summary>
	/// TryParse fails on null, empty or out-of-range text, so all of these give defaultValue
	/// instead of throwing.
	/// </summary>
	public static int ParseInt(string s, int defaultValue) {
	    int value;
	    if(Int32.TryParse(s, out value)) {
	        return value;
	    }

	    return defaultValue;
	}

	public static float ParseFloat(string s, float defaultValue) {
		float value;
		if(Single.TryParse(s, out value)) {
			return value;
		}
		
		return defaultValue;
	}

	public static Vector3 FloatToVector3(float f) {
		return new Vector3(f, f, f);
	}

	/// <summary>
	/// Input is in seconds, for example 3725 gives "1h2m5s" and 42 gives "42s".
	/// </summary>
	public static string FormatTime(float t) {
		return FormatTimeInternal(t, string.Empty, true);
	}
	
	/// <summary>
	/// Input is in minutes and is converted to seconds, with seconds never shown: 90 gives "1h:30m"
	/// with the default separator, and anything under one minute gives an empty string.
	/// </summary>
	public static string FormatTimeMinutes(float t, string sep = ":") {
		return FormatTimeInternal(t * 60, sep, false);
	}
	
	/// <summary>
	/// Each unit is the remainder within the next larger unit, and only the leading nonzero unit
	/// and the units below it are written; days are not wrapped.
	/// </summary>
	static string FormatTimeInternal(float t, string sep, bool showSeconds) {
		int seconds = (int)(t % 60);
		int minutes = (int)(t / 60 % 60);
		int hours   = (int)(t / 3600 % 24);
		int days    = (int)(t / 86400);
		
		string ret = string.Empty;
		if(days != 0) {
			ret += string.Empty + days + "d" + sep + hours + "h" + sep + minutes + "m";
		} else if(hours != 0) {	
			ret += string.Empty + hours + "h" + sep + minutes + "m";
		} else if(minutes != 0) {
			ret += string.Empty + minutes + "m";
		} if(showSeconds) {
			ret += string.Empty + seconds + "s";
		}
		
		return ret;
	}

	/// <summary>
	/// Gives 0 at lowerLimit and 1 at upperLimit, for example 15 in 10..20 gives 0.5; the result is
	/// not clamped, so positions outside the range give values below 0 or above 1.
	/// </summary>
	public static float PercentageOf(float curPos, float lowerLimit, float upperLimit) {
		return (curPos - lowerLimit) / (upperLimit - lowerLimit);
	}
	
	/// <summary>
	/// True when either screen dimension exceeds 480 pixels, whatever the orientation.
	/// </summary>
	public static bool ShouldUseBigFont() {
		return Screen.height > 480 || Screen.width > 480;
	}
	
	/// <summary>
	/// Each frame the scale swings up to 20% around the starting scale and the z rotation up to 2
	/// degrees at half the frequency, and both amplitudes shrink linearly to zero over duration.
	/// The restore after the loop only runs if the coroutine finishes, so stopping it early leaves
	/// the last frame's pose.
	/// </summary>
	public static IEnumerator CustomWiggle(Transform tr, float duration, float speed) {
		float scale = 1;
		float localTime = 0;
		
		Vector3 startScale = tr.localScale;
		Vector3 originalEulers = tr.eulerAngles;
		
		while(localTime < duration) {
			localTime += Time.deltaTime;
			
			float percent = 1 - localTime / duration;
			scale = 1 + Mathf.Sin(localTime * speed) * percent * 0.2f;
			float spin = Mathf.Sin(localTime * speed * 0.5f) * percent * 2;
			
			tr.localScale = startScale * scale;
			// Only z is overwritten, so x and y rotation changes made by other code during the
			// wiggle are kept.
			var eulers = tr.eulerAngles;
			eulers.z = spin + originalEulers.z;
			tr.eulerAngles = eulers;
			
			yield return true;
		}
		
		tr.localScale = startScale;
		tr.eulerAngles = originalEulers;
	}
	
	/// <summary>
	/// strength sets the rotation amplitude in degrees and a tenth of it as the scale fraction, so
	/// a strength of 2 matches CustomWiggle.
	/// </summary>
	public static IEnumerator CustomWiggleEx(Transform tr, float duration, float speed, float strength) {
		float scale = 1;
		float localTime = 0;
		
		Vector3 startScale = tr.localScale;
		Vector3 originalEulers = tr.eulerAngles;
		
		while(localTime < duration) {
			localTime += Time.deltaTime;
			
			float percent = 1 - localTime / duration;
			scale = 1 + Mathf.Sin(localTime * speed) * percent * (strength * 0.1f);
			float spin = Mathf.Sin(localTime * speed * 0.5f) * percent * strength;
			
			tr.localScale = startScale * scale;
			var eulers = tr.eulerAngles;
			eulers.z = spin + originalEulers.z;
			tr.eulerAngles = eulers;
			
			yield return true;
		}
		
		tr.localScale = startScale;
		tr.eulerAngles = originalEulers;
	}

	/// <summary>
	/// Same motion as CustomWiggle with a duration of 1 second and a speed of 30.
	/// </summary>
	public static IEnumerator Wiggle(Transform tr) {
		float scale = 1;
		float localTime = 0;
		
		Vector3 startScale = tr.localScale;
		float duration = 1;
		
		Vector3 originalEulers = tr.eulerAngles;
		while(localTime < duration) {
			localTime += Time.deltaTime;
			
			float percent = 1 - localTime / duration;
			scale = 1 + Mathf.Sin(localTime * 30) * percent * 0.2f;
			float spin = Mathf.Sin(localTime * 15) * percent * 2;
			
			tr.localScale = startScale * scale;
			var eulers = tr.eulerAngles;
			eulers.z = spin + originalEulers.z;
			tr.eulerAngles = eulers;
			
			yield return true;
		}
		
		tr.localScale = startScale;
		tr.eulerAngles = originalEulers;
	}
	
	/// <summary>
	/// Same motion as CustomWiggle with a duration of 3 seconds and a speed of 20.
	/// </summary>
	public static IEnumerator LongWiggle(Transform tr) {
		float scale = 1;
		float localTime = 0;
		
		Vector3 startScale = tr.localScale;
		float duration = 3;
		
		Vector3 originalEulers = tr.eulerAngles;
		while(localTime < duration) {
			localTime += Time.deltaTime;
			
			float percent = 1 - localTime / duration;
			scale = 1 + Mathf.Sin(localTime * 20) * percent * 0.2f;
			float spin = Mathf.Sin(localTime * 10) * percent * 2;
			
			tr.localScale = startScale * scale;
			var eulers = tr.eulerAngles;
			eulers.z = spin + originalEulers.z;
			tr.eulerAngles = eulers;
			
			yield return true;
		}
		
		tr.localScale = startScale;
		tr.eulerAngles = originalEulers;
	}

	/// <summary>
	/// Unlike the wiggles the amplitude does not fade, so the object swings at full size until
	/// duration ends and then snaps back.
	/// </summary>
	public static IEnumerator Pulse(Transform tr, float duration) {
		float scale = 1;
		float localTime = 0;
		
		Vector3 startScale = tr.localScale;
		Vector3 originalEulers = tr.eulerAngles;
		
		while(localTime < duration) {
			localTime += Time.deltaTime;
			
			scale = 1 + Mathf.Sin(localTime * 10) * 0.2f;
			float spin = Mathf.Sin(localTime * 5) * 2;
			
			tr.localScale = startScale * scale;
			var eulers = tr.eulerAngles;
			eulers.z = spin + originalEulers.z;
			tr.eulerAngles = eulers;
			
			yield return true;
		}
		
		tr.localScale = startScale;
		tr.eulerAngles = originalEulers;
	}
	
	/// <summary>
	/// Upper-cases the first character and puts a space before any character that ToUpper leaves
	/// unchanged (capitals, digits, underscore) when it follows a character from the last branch,
	/// for example "playerScore" gives "Player Score" and "level2" gives "Level 2".
	/// </summary>
	public static string MakeNiceName(string name) {
		var builder = new StringBuilder();
		
		bool firstTime = true;
		// Set by every character that reaches the last branch, not only lowercase letters.
		bool lastLower = false;
		foreach(var c in name) {
			if(firstTime) {
				builder.Append(char.ToUpper(c));
				firstTime = false;
			} else if(lastLower && char.ToUpper(c) == c) {
				builder.Append(" " + char.ToUpper(c));
				lastLower = false;
			} else if(c == '_') {
				builder.Append(" ");
				lastLower = false;
			} else  {
				lastLower = true;
				builder.Append(c);
			}
		}
		
		return builder.ToString();
	}
	
	/// <summary>
	/// Copies the input character by character. Each time the copy reaches lineEnd, it writes a
	/// newline, jumps to nextLineStart and works out where the next line ends. For example, "the
	/// quick brown fox" with lineLength 10 gives "the quick\nbrown fox", and "abcdefghijkl" with 5
	/// gives "abcde\nfghij\nkl".
	/// </summary>
	public static string WordWrapText(string inputString, int lineLength) {
		var lineEnd = 0;
		var nextLineStart = 0;
		var lineStart = 0;
		int i;
	
		var outputString = new StringBuilder();
	
		var spaceSeparator = new [] {' '};
		var newlineSeparator = new [] {'\n'};
	
		// A zero length would allow no characters per line, so the text is returned unwrapped.
		if(lineLength == 0) {
			return inputString;
		}

		for(i = 0; i < inputString.Length; i++) {
			// At i == 0 lineEnd is also 0, so the first pass only sets up the first line without
			// writing a newline.
			if(i >= lineEnd) {
				if(i != 0) {
					outputString.Append("\n");
				}

				i = nextLineStart;
				lineStart = i;

				if(i >= inputString.Length) {
					break;
				}

				var searchPoint = i;
				int spacesBeforeEnd = 0;

				// The search starts one past the line start, so the next existing newline after it
				// is found.
				var newlinePosition = inputString.IndexOfAny(newlineSeparator, i + 1);
				if(newlinePosition == -1) {
					newlinePosition = inputString.Length;
				}

				// The rest up to the next newline fits, so the line ends there and the newline
				// character itself is skipped, replaced by the one written above.
				if(newlinePosition - lineStart <= lineLength) {
					lineEnd = newlinePosition;
					nextLineStart = newlinePosition + 1;
				} else {
					while(true) {
						var spacePosition = inputString.IndexOfAny(spaceSeparator, searchPoint + 1);
						if(spacePosition == -1) {
							spacePosition = inputString.Length;
						}

						// spacesBeforeEnd counts the spaces already found inside the
						// limit, and searchPoint holds the last of them.
						if(spacePosition - lineStart > lineLength) {
							if(spacesBeforeEnd == 0) {
								// No space fits in the line, so the word is cut at exactly
								// lineLength characters.
								lineEnd = lineStart + lineLength;
								nextLineStart = lineEnd;
							} else {
								// Breaks at the last space that fits and skips any whitespace
								// after it, so the next line does not start with spaces.
								lineEnd = searchPoint;
								nextLineStart = lineEnd + 1;
								for(; nextLineStart < inputString.Length; nextLineStart++) {
									if(!Char.IsWhiteSpace(inputString[nextLineStart])) {
										break;
									}
								}
							}

							break;
						} else if(spacePosition == inputString.Length) {
							break ;
						}

						searchPoint = spacePosition;
						spacesBeforeEnd++;
					}
				}
			}

			var curChar = inputString[i];
			outputString.Append(curChar);
		}

		return outputString.ToString();
	}
	
	/// <summary>
	/// Projects the point to screen pixels through the main camera, then back into the GUI camera's
	/// space at the given depth; the screen depth from the first camera is discarded.
	/// </summary>
	public static Vector3 WorldToGUIWorld(Camera mainCamera, Camera guiCamera, Vector3 worldPos, float depth) {
		var screenPos = mainCamera.WorldToScreenPoint(worldPos);
		return guiCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, depth));
	}
	
	public static void StoreTransformInDictRecursively(Transform transformRoot, Dictionary<string, Transform> dict) {
		// Dictionary.Add throws on a repeated key, so every object name under the root must be
		// unique.
		dict.Add(transformRoot.name, transformRoot);
		foreach(Transform child in transformRoot) {
			StoreTransformInDictRecursively(child, dict);
		}
	}
	
	/// <summary>
	/// Objects are matched by name only and get the local position, rotation and scale; objects
	/// without a match keep their pose, and their children are still visited.
	/// </summary>
	public static void AssignTransformFromDictRecursively(Transform transformRoot, Dictionary<string, Transform> dict) {
		Transform sourceTransform;
		if(dict.TryGetValue(transformRoot.name, out sourceTransform)) {
			transformRoot.localPosition = sourceTransform.localPosition;
			transformRoot.localRotation = sourceTransform.localRotation;
			transformRoot.localScale = sourceTransform.localScale;
		}
		
		foreach(Transform child in transformRoot) {
			AssignTransformFromDictRecursively(child, dict);
		}
	}
	
	/// <summary>
	/// The two trees need not share a shape, since each destination object is found by its name
	/// among every source object, root included.
	/// </summary>
	public static void CopyTransformHeirarchy(Transform sourceTransformRoot, Transform destTransformRoot) {
		var transformDict = new Dictionary<string, Transform>();
		StoreTransformInDictRecursively(sourceTransformRoot, transformDict);
		AssignTransformFromDictRecursively(destTransformRoot, transformDict);
	}
	
	/// <summary>
	/// Walks the tree depth first, parent before children, and takes at most one T from each
	/// object; objects without a T are still descended into.
	/// </summary>
	private static void _GetComponentsRecursively<T>(Transform rootTransform, bool includeInactive, 
		ComponentInclusionTest<T> inclusionTest, List<T> list) where T : Component
	{
		// Skipping an inactive object also skips its whole subtree.
		if(!includeInactive && !rootTransform.gameObject.activeInHierarchy) {
			return;
		}
		
		T component = rootTransform.GetComponent<T>();
		if(component != null) {
			// A component rejected by the test also stops the walk into that object's children.
			if(inclusionTest != null && !inclusionTest(component)) {
				return;
			}
			
			list.Add(component);
		}
		
		foreach(Transform child in rootTransform) {
			_GetComponentsRecursively(child, includeInactive, inclusionTest, list);
		}
	}
	
	public static T[] GetComponentsRecursively<T>(Transform rootTransform, bool includeInactive, 
		ComponentInclusionTest<T> inclusionTest) where T : Component
	{
		var list = new List<T>();
		
		_GetComponentsRecursively(rootTransform, includeInactive, inclusionTest, list);
		
		return list.ToArray();
	}
	
	public static T[] GetComponentsRecursively<T>(Transform rootTransform, bool includeInactive) where T : Component {
		return GetComponentsRecursively<T>(rootTransform, includeInactive, null);
	}
	
	/// <summary>
	/// Counts only renderers on active objects, and with none gives a zero-sized box at the root's
	/// position.
	/// </summary>
	public static Bounds GetBoundsRecursively(Transform rootTransform) {
		Renderer[] renderers = GetComponentsRecursively<Renderer>(rootTransform, false);
		if(renderers.Length == 0) {
			return new Bounds(rootTransform.position, Vector3.zero);
		}
		
		// Growing from the first renderer's box keeps the world origin out of the result, which an
		// empty starting Bounds would add.
		Bounds bounds = renderers[0].bounds;
		for(int i = 1; i < renderers.Length; ++i) {
			bounds.Encapsulate(renderers[i].bounds);
		}
		
		return bounds;
	}
	
	/// <summary>
	/// Every object has a Transform, so this reaches every object under the root, including
	/// inactive ones.
	/// </summary>
	public static void SetLayerRecursively(Transform rootTransform, int layer) {
		var transforms = GetComponentsRecursively<Transform>(rootTransform, true);
		foreach(var t in transforms) {
			t.gameObject.layer = layer;
		}
	}
	
	/// <summary>
	/// axis indexes the vector (0 for x, 1 for y, 2 for z). For Max the object moves so its
	/// renderer's minimum touches bounds.max; with bounds.max.x 5 and renderer min.x 2, it moves by
	/// +3. Any other side puts its renderer's maximum on bounds.min. obj needs a renderer.
	/// </summary>
	public static void AlignToBounds(GameObject obj, Bounds bounds, int axis, AlignmentSide side) {
		var trans = obj.transform;
		var renderer = obj.renderer;
		
		var pos = trans.position;
		if(side == AlignmentSide.Max) {
			float boundMax = bounds.max[axis];
			pos[axis] += boundMax - renderer.bounds.min[axis];
		} else {
			float boundMin = bounds.min[axis];
			pos[axis] += boundMin - renderer.bounds.max[axis];
		}
		
		trans.position = pos;
	}
	
	/// <summary>
	/// Always divides the longer screen side by the shorter, so 1080x1920 and 1920x1080 both give
	/// about 1.78, and the result is never below 1.
	/// </summary>
	public static float GetPortraitAspectRatio() {
		float width, height;
		if(Screen.width > Screen.height) {
			width = Screen.width;
			height = Screen.height;
		} else {
			width = Screen.height;
			height = Screen.width;
		}
		
		return width / height;
	}
	
	public static float GetAspectRatio() {
		return (float)Screen.width / (float)Screen.height;
	}
	
	public static void SetRendererEnabledRecursively(Transform root, bool enabled) {
		SetRendererEnabledRecursively(root, null, enabled);
	}

	/// <summary>
	/// Includes renderers on inactive objects; a rejected renderer also leaves its children
	/// untouched, as in GetComponentsRecursively.
	/// </summary>
	public static void SetRendererEnabledRecursively(Transform root, 
			ComponentInclusionTest<Renderer> inclusionTest, bool enabled) {
		var renderers = GetComponentsRecursively(root, true, inclusionTest);
		foreach(var r in renderers) {
			r.enabled = enabled;
		}
	}
	
	/// <summary>
	/// The int Range overload excludes its upper bound, so the index is always valid. Overlap plays
	/// a one-shot on top of whatever is playing; otherwise the clip is replaced and restarted,
	/// which cuts off the previous sound.
	/// </summary>
	public static void PlayRandomSound(AudioSource audioSource, AudioClip[] audioClips, bool allowOverlap) {
		if(audioClips.Length == 0) {
			return;
		}
		
		if(audioSource == null) {
			return;
		}
		
		var i = UnityEngine.Random.Range(0, audioClips.Length);
		if(allowOverlap) {
			audioSource.PlayOneShot(audioClips[i]);		
		} else {
			audioSource.clip = audioClips[i];
			audioSource.Play();
		}
	}
	
	/// <summary>
	/// overlapVolume scales only that single shot when overlapping, but without overlap it is
	/// written to the source's volume and stays there for later playback.
	/// </summary>
	public static void PlayRandomSoundWithVolume(AudioSource audioSource, AudioClip[] audioClips, bool allowOverlap, float overlapVolume) {
		if(audioClips.Length == 0) {
			return;
		}
		
		if(audioSource == null) {
			return;
		}
		
		var i = UnityEngine.Random.Range(0, audioClips.Length);
		if(allowOverlap) {
			audioSource.PlayOneShot(audioClips[i], overlapVolume);		
		} else {
			audioSource.clip = audioClips[i];
			audioSource.volume = overlapVolume;
			audioSource.Play();
		}
	}
	
	// smoothstep on a Vector3, returns an interpolated Vector, 
	// with interpolation calculated individually on each dimension
	public static Vector3 SmoothStepVector(Vector3 a, Vector3 b, float t) {
		return new Vector3(Mathf.SmoothStep(a.x, b.x, t),
			Mathf.SmoothStep(a.y, b.y, t),
			Mathf.SmoothStep(a.z, b.z, t));
	}
	
	/// <summary>
	/// Walks up to the root and prepends each name, so a leaf under Root/Arm gives
	/// "/Root/Arm/Leaf"; called as an extension on any Transform.
	/// </summary>
	public static string GetPath(this Transform t) {
		var path = "/" + t.name;
		while(t.parent != null) {
			t = t.parent;
			path = "/" + t.name + path;
		}
		
		return path;
	}
}
