#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

// The models' effect, pixel stage. ps_uniforms_vec4: c0.xyz Color, c1.x Opacity, c2.x Saturation,
// c3.x IsHighlighted, c4.xyz HighlightColor, c5 PickID, c6.xyz CameraPosition, c7.xyz CameraDirection.
// Render target 0: the flat colour (premultiplied by Opacity; faces turned away from the light above are darker),
// render target 1: the normal (for the cel-shading post-process), render target 2: PickID, exactly.
uniform vec4 ps_uniforms_vec4[8];
varying vec4 vTexCoord0;

void main()
{
	vec3 normal = normalize(vTexCoord0.xyz);
	vec3 color = ps_uniforms_vec4[0].xyz;
	float opacity = ps_uniforms_vec4[1].x;
	float grey = dot(color, vec3(0.299, 0.587, 0.114));
	color = mix(vec3(grey), color, ps_uniforms_vec4[2].x);
	color = mix(color, ps_uniforms_vec4[4].xyz, 0.5 * ps_uniforms_vec4[3].x);
	color *= 0.7 + 0.3 * normal.y;
	gl_FragData[0] = vec4(color * opacity, opacity);
	gl_FragData[1] = vec4(normal * 0.5 + 0.5, 1.0);
	gl_FragData[2] = ps_uniforms_vec4[5];
}
