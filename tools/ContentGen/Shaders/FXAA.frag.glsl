#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

// Shaders/FXAA placeholder: a sprite pixel shader that passes the picture through
// (SpriteBatch supplies the texture in slot 0 and SpriteEffect's vertex shader).
uniform sampler2D ps_s0;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	gl_FragColor = texture2D(ps_s0, vTexCoord0.xy) * vFrontColor;
}
