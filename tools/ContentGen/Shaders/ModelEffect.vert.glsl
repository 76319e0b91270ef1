#ifdef GL_ES
precision highp float;
precision mediump int;
#endif

// The models' effect, vertex stage. vs_uniforms_vec4 holds World (c0-c3), View (c4-c7) and Projection (c8-c11),
// each stored transposed by EffectParameter.SetValue(Matrix), so dot(v, cN) is the row-vector product v * M.
uniform vec4 vs_uniforms_vec4[12];
uniform vec4 posFixup;
attribute vec4 vs_v0; // POSITION0
attribute vec4 vs_v1; // NORMAL0
varying vec4 vTexCoord0; // world-space normal

void main()
{
	vec4 worldPos = vec4(dot(vs_v0, vs_uniforms_vec4[0]), dot(vs_v0, vs_uniforms_vec4[1]), dot(vs_v0, vs_uniforms_vec4[2]), dot(vs_v0, vs_uniforms_vec4[3]));
	vec4 viewPos = vec4(dot(worldPos, vs_uniforms_vec4[4]), dot(worldPos, vs_uniforms_vec4[5]), dot(worldPos, vs_uniforms_vec4[6]), dot(worldPos, vs_uniforms_vec4[7]));
	gl_Position = vec4(dot(viewPos, vs_uniforms_vec4[8]), dot(viewPos, vs_uniforms_vec4[9]), dot(viewPos, vs_uniforms_vec4[10]), dot(viewPos, vs_uniforms_vec4[11]));
	vTexCoord0 = vec4(dot(vs_v1.xyz, vs_uniforms_vec4[0].xyz), dot(vs_v1.xyz, vs_uniforms_vec4[1].xyz), dot(vs_v1.xyz, vs_uniforms_vec4[2].xyz), 0.0);
	gl_Position.y = gl_Position.y * posFixup.y;
	gl_Position.xy += posFixup.zw * gl_Position.ww;
	gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}
