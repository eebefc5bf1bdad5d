// Effects for the galaxy (Textured) and the stars (Colored).
float4x4 xWorld;
float4x4 xView;
float4x4 xProjection;
Texture xTexture;
sampler TextureSampler = sampler_state { texture = <xTexture>; magfilter = LINEAR; minfilter = LINEAR; mipfilter = LINEAR; };

struct VertexToPixel
{
	float4 Position : POSITION;
	float4 Color : COLOR0;
	float2 TextureCoordinate : TEXCOORD0;
};

VertexToPixel Transform(float4 position, float4 color, float2 textureCoordinate)
{
	VertexToPixel output;
	output.Position = mul(position, mul(xWorld, mul(xView, xProjection)));
	output.Color = color;
	output.TextureCoordinate = textureCoordinate;
	return output;
}

VertexToPixel TexturedVS(float4 position : POSITION, float2 textureCoordinate : TEXCOORD0)
{
	return Transform(position, float4(1, 1, 1, 1), textureCoordinate);
}

float4 TexturedPS(VertexToPixel input) : COLOR0
{
	return tex2D(TextureSampler, input.TextureCoordinate);
}

VertexToPixel ColoredVS(float4 position : POSITION, float4 color : COLOR0)
{
	return Transform(position, color, float2(0, 0));
}

float4 ColoredPS(VertexToPixel input) : COLOR0
{
	return input.Color;
}

technique Textured
{
	pass Pass0
	{
		VertexShader = compile vs_2_0 TexturedVS();
		PixelShader = compile ps_2_0 TexturedPS();
	}
}

technique Colored
{
	pass Pass0
	{
		VertexShader = compile vs_2_0 ColoredVS();
		PixelShader = compile ps_2_0 ColoredPS();
	}
}
