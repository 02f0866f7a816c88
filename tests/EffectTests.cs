/*
 * Runs three RetroLookPro settings through the post-processing layer. It checks the values each
 * renderer wrote to its shader's property sheet and the pass of each recorded blit.
 */
using RetroLookPro.Enums;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;
using static Scene;

public class EffectTests
{
    [Fact]
    public void EachRendererSetsItsShaderValuesAndBlits()
    {
        PostProcessLayer layer = null;
        var ntsc = new RLPro_NTSC();
        var vhs = new RLProVHSEffect();
        var warp = new RLProWarp();
        Start(() => layer = Go("Camera").Add<PostProcessLayer>(l => l.effects.AddRange(new PostProcessEffectSettings[] { ntsc, vhs, warp })));
        // Two frames of 0.1 s each, so the time value T on the NTSC and VHS sheets should read
        // 0.2.
        Engine.Step(0.1f);
        Engine.Step(0.1f);
        var sheets = layer.context.propertySheets;
        var n = sheets.Get(Shader.Find("RetroLookPro/NTSC_RLPro")).properties;
        Assert.Equal(41 - 39.1f, n.GetFloat("Bsize"), 4);
        Assert.Equal(0.01f, n.GetFloat("val1"));
        Assert.Equal(0.83f, n.GetFloat("val2"));
        Assert.Equal(0.2f, n.GetFloat("T"), 4);
        Assert.Equal(0.2f, sheets.Get(Shader.Find("RetroLookPro/VHS_RLPro")).properties.GetFloat("T"), 4);
        var w = sheets.Get(Shader.Find("RetroLookPro/Warp_RLPro")).properties;
        Assert.Equal(1f, w.GetFloat("fade"));
        Assert.Equal(1f, w.GetFloat("scale"));
        Assert.Equal(new Vector2(0.03125f, 0.04166f), (Vector2)w.values["warp"]);
        Assert.Equal(new[] { 0, 0, 0 }, System.Linq.Enumerable.Select(layer.context.command.blits, b => b.pass));

        warp.warpMode.value = WarpMode.Bulge;
        // The layer makes a new command buffer each frame, so blits[2] is this frame's warp blit,
        // which Bulge moves to pass 1.
        Engine.Step(0.1f);
        Assert.Equal(1, layer.context.command.blits[2].pass);
    }
}
