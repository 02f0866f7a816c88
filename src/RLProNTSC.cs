/*
 * Defines an NTSC post-processing effect for the Post Processing Stack. RLPro_NTSC holds the
 * brightness, blur and line-speed settings offered in the effect menu, kept out of the scene view.
 * Its renderer sends them, with an accumulated time value, to the RetroLookPro/NTSC_RLPro shader
 * in one full-screen blit before the built-in stack.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using RetroLookPro.Enums;

[Serializable]
[PostProcess(typeof(RLPRO_SRP_NTSC_Renderer), PostProcessEvent.BeforeStack, "Retro Look Pro/NTSC", false)]
public sealed class RLPro_NTSC : PostProcessEffectSettings {

	[Range(1, 40), Tooltip ("Brightness.")]
	public FloatParameter brightness = new FloatParameter {value = 39.1f};
	[Range(0.01f, 2), Tooltip ("Blur size.")]
	public FloatParameter blur = new FloatParameter { value = 0.83f };

	[Range(0, 10f), Tooltip ("Floating lines speed")]
	public FloatParameter lineSpeed = new FloatParameter { value = 0.01f };

}

public sealed class RLPRO_SRP_NTSC_Renderer : PostProcessEffectRenderer<RLPro_NTSC> {

	float T;

	public override void Render (PostProcessRenderContext context) {

		var sheet = context.propertySheets.Get (Shader.Find ("RetroLookPro/NTSC_RLPro"));

		T += Time.deltaTime;

		sheet.properties.SetFloat ("T", T);
		// Inverts brightness: the range 1 to 40 gives Bsize 40 down to 1, and the default 39.1
		// gives 1.9.
		sheet.properties.SetFloat ("Bsize", 41 - settings.brightness);
		sheet.properties.SetFloat ("val1", settings.lineSpeed);
		sheet.properties.SetFloat ("val2", settings.blur);

		RuntimeUtilities.BlitFullscreenTriangle (context.command, context.source, context.destination, sheet, 0, false);
		}
	}
