/*
 * Registers a VHS post-processing effect with no settings; its renderer adds the frame delta to a
 * time value on each render and passes it to the RetroLookPro/VHS_RLPro shader for one full-screen
 * pass before the built-in stack.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using RetroLookPro.Enums;

[Serializable]
[PostProcess(typeof(RLPRO_SRP_VHSEffect_Renderer), PostProcessEvent.BeforeStack, "Retro Look Pro/VHS Effect", false)]
public sealed class RLProVHSEffect : PostProcessEffectSettings {
}

public sealed class RLPRO_SRP_VHSEffect_Renderer : PostProcessEffectRenderer<RLProVHSEffect> {

	float T;

	public override void Render (PostProcessRenderContext context) {

		var sheet = context.propertySheets.Get (Shader.Find ("RetroLookPro/VHS_RLPro"));

		T += Time.deltaTime;

		sheet.properties.SetFloat ("T", T);

		RuntimeUtilities.BlitFullscreenTriangle (context.command, context.source, context.destination, sheet, 0, false);
		}
	}
