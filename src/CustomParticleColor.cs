/*
 * Copies one entry of a CustomizeColorBehaviour's color list into a particle system's start color.
 * UpdateColor takes entry idx and reads its type. It then builds a MinMaxGradient in the matching
 * mode, using only the sub-object that type names and ignoring the others.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 粒子条颜色
/// </summary>
[System.Serializable]
public class CustomParticleColor
{ 
    /// <summary>
    /// 粒子
    /// </summary>
    public ParticleSystem particle;
    
    public CustomizeColorBehaviour color;
    /// <summary>
    /// 更新颜色
    /// </summary>
    /// <param name="idx">索引</param>
    public void UpdateColor(int idx)
    {
        // main returns a module struct that writes through to the particle system, so setting
        // startColor on this local copy changes the live particles.
        var coreParticle = particle.main;
        // idx must be a valid index into colorList or the indexer throws; a type outside the four
        // cases leaves the start color unchanged.
        var colorCore = color.colorList[idx];
        switch(colorCore.type){
            //随机颜色
            case CustomizeColorType.between:
                coreParticle.startColor = new ParticleSystem.MinMaxGradient()
                {
                    mode = ParticleSystemGradientMode.TwoColors,
                    colorMin = colorCore.color.minColor,
                    colorMax = colorCore.color.maxColor,
                };
                break;
            //随机渐变
            case CustomizeColorType.gradient:
                coreParticle.startColor = new ParticleSystem.MinMaxGradient(){
                    mode = ParticleSystemGradientMode.TwoGradients,
                    gradientMin = colorCore.gradient.minColor,
                    gradientMax = colorCore.gradient.maxColor,
                };
                break;
            //正常渐变
            case CustomizeColorType.normalGradient:
                coreParticle.startColor = new ParticleSystem.MinMaxGradient()
                {
                    mode = ParticleSystemGradientMode.Gradient,
                    gradient = colorCore.normalGradient.color
                };
                break;
            //纯色
            case CustomizeColorType.normalColor:
                coreParticle.startColor = new ParticleSystem.MinMaxGradient(){
                    mode = ParticleSystemGradientMode.Color,
                    color = colorCore.normalColor.color
                };
                break;
            default:
                break;
        }
    }
}
