#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

// Shaders/CelShaderPostProcess placeholder: a sprite pixel shader that passes the scene through and darkens it
// (as an outline) where the normals in normalDepthTexture change sharply, as the XNA toon post-process does.
// ps_uniforms_vec4: c0.x edgeWidth, c1.x edgeIntensity, c2.x normalThreshold, c3.x normalSensitivity,
// c4.xy screenResolution. ps_s0: the scene (SpriteBatch's texture), ps_s1: normalDepthTexture.
uniform vec4 ps_uniforms_vec4[5];
uniform sampler2D ps_s0;
uniform sampler2D ps_s1;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 uv = vTexCoord0.xy;
	vec4 color = texture2D(ps_s0, uv) * vFrontColor;
	vec2 edgeOffset = ps_uniforms_vec4[0].x / ps_uniforms_vec4[4].xy;
	vec4 n1 = texture2D(ps_s1, uv + vec2(-1.0, -1.0) * edgeOffset);
	vec4 n2 = texture2D(ps_s1, uv + vec2(1.0, 1.0) * edgeOffset);
	vec4 n3 = texture2D(ps_s1, uv + vec2(-1.0, 1.0) * edgeOffset);
	vec4 n4 = texture2D(ps_s1, uv + vec2(1.0, -1.0) * edgeOffset);
	vec4 diagonalDelta = abs(n1 - n2) + abs(n3 - n4);
	float normalDelta = dot(diagonalDelta.xyz, vec3(1.0));
	normalDelta = clamp((normalDelta - ps_uniforms_vec4[2].x) * ps_uniforms_vec4[3].x, 0.0, 1.0);
	float edge = clamp(normalDelta * ps_uniforms_vec4[1].x, 0.0, 1.0);
	// A black edge of coverage edge laid over the (premultiplied) scene colour.
	gl_FragColor = vec4(color.rgb * (1.0 - edge), color.a + (1.0 - color.a) * edge);
}
