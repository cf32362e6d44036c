// The project's shader packer: an MSBuild task that build/Shaders.targets compiles inline (RoslynCodeTaskFactory).
// It stands where MonoGame's effect compiler would (that one needs Wine on Linux).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

/// <summary>
/// Packs each GLSL pixel shader into MonoGame's MGFX container (version 10, OpenGL profile), the bytes that
/// new Effect(device, bytes) reads. The source declares the effect's parameters as plain uniforms:
/// "uniform sampler2D X;" is a texture parameter X on the next texture slot (the first is slot 0, the sprite's
/// texture that SpriteBatch sets), and "uniform float|vec2|vec3|vec4 X;" is a parameter X held in one vec4 of
/// the constant buffer ps_uniforms_vec4. The effect has one technique, named after the file, with one pass that
/// keeps SpriteBatch's own vertex shader.
/// </summary>
public class ShaderPack : Task
{
    static readonly Regex Uniform = new Regex(@"^[ \t]*uniform[ \t]+(sampler2D|float|vec2|vec3|vec4)[ \t]+(\w+)[ \t]*;[^\r\n]*", RegexOptions.Multiline);
    const string Buffer = "ps_uniforms_vec4";

    /// <summary>The .glsl files; each becomes OutputDirectory/&lt;file name&gt;.glx.</summary>
    [Required]
    public ITaskItem[] Sources { get; set; }

    [Required]
    public string OutputDirectory { get; set; }

    public override bool Execute()
    {
        Directory.CreateDirectory(OutputDirectory);
        foreach (ITaskItem source in Sources)
        {
            string name = Path.GetFileNameWithoutExtension(source.ItemSpec);
            File.WriteAllBytes(Path.Combine(OutputDirectory, name + ".glx"), Pack(name, File.ReadAllText(source.ItemSpec)));
        }
        return true;
    }

    #region Container

    class Parameter
    {
        public string Name;
        /// <summary>0 for a texture, else the number of floats.</summary>
        public int Columns;
    }

    static byte[] Pack(string name, string source)
    {
        var parameters = new List<Parameter>();
        int registers = 0;
        // Each value uniform becomes a name for its part of the buffer, so the shader's body reads it unchanged.
        string body = Uniform.Replace(source, m =>
        {
            string type = m.Groups[1].Value;
            string uniformName = m.Groups[2].Value;
            if (type == "sampler2D")
            {
                parameters.Add(new Parameter { Name = uniformName, Columns = 0 });
                return m.Value;
            }
            int columns = type == "float" ? 1 : type[3] - '0';
            parameters.Add(new Parameter { Name = uniformName, Columns = columns });
            return "#define " + uniformName + " " + Buffer + "[" + registers++ + "]." + "xyzw".Substring(0, columns);
        });
        string glsl = "#ifdef GL_ES\nprecision mediump float;\nprecision mediump int;\n#endif\n"
            + (registers > 0 ? "uniform vec4 " + Buffer + "[" + registers + "];\n" : "")
            + body.Replace("\r\n", "\n");

        var stream = new MemoryStream();
        var w = new BinaryWriter(stream);

        // The constant buffer: every value parameter at the start of its own vec4.
        w.Write(registers > 0 ? 1 : 0);
        if (registers > 0)
        {
            w.Write(Buffer);
            w.Write((short)(registers * 16));
            w.Write(registers);
            int register = 0;
            for (int i = 0; i < parameters.Count; i++)
            {
                if (parameters[i].Columns > 0)
                {
                    w.Write(i);
                    w.Write((ushort)(register++ * 16));
                }
            }
        }

        // One shader: the pixel shader with its samplers (texture slot = sampler slot, no sampler state of its own).
        w.Write(1);
        w.Write(false);
        byte[] code = Encoding.ASCII.GetBytes(glsl);
        w.Write(code.Length);
        w.Write(code);
        var samplers = parameters.FindAll(p => p.Columns == 0);
        w.Write((byte)samplers.Count);
        for (int slot = 0; slot < samplers.Count; slot++)
        {
            w.Write((byte)0);
            w.Write((byte)slot);
            w.Write((byte)slot);
            w.Write(false);
            w.Write(samplers[slot].Name);
            w.Write((byte)parameters.IndexOf(samplers[slot]));
        }
        w.Write((byte)(registers > 0 ? 1 : 0));
        if (registers > 0)
            w.Write((byte)0);
        w.Write((byte)0);

        // The parameters, values defaulting to zero.
        w.Write(parameters.Count);
        foreach (Parameter p in parameters)
        {
            bool texture = p.Columns == 0;
            w.Write((byte)(texture ? 3 : p.Columns == 1 ? 0 : 1));
            w.Write((byte)(texture ? 7 : 3));
            w.Write(p.Name);
            w.Write("");
            w.Write(0);
            w.Write((byte)(texture ? 0 : 1));
            w.Write((byte)p.Columns);
            w.Write(0);
            w.Write(0);
            for (int i = 0; i < p.Columns; i++)
                w.Write(0f);
        }

        // One technique with one pass; vertex shader -1 keeps the device's (SpriteBatch's).
        w.Write(1);
        w.Write(name);
        w.Write(0);
        w.Write(1);
        w.Write("P0");
        w.Write(0);
        w.Write(-1);
        w.Write(0);
        w.Write(false);
        w.Write(false);
        w.Write(false);
        w.Write(Encoding.ASCII.GetBytes("MGFX"));
        w.Flush();
        byte[] rest = stream.ToArray();

        // MonoGame caches parsed effects by the header's key, so the key is a hash (FNV-1a) of the rest.
        uint key = 2166136261;
        foreach (byte b in rest)
            key = (key ^ b) * 16777619;
        var blob = new MemoryStream();
        var h = new BinaryWriter(blob);
        h.Write(Encoding.ASCII.GetBytes("MGFX"));
        h.Write((byte)10);
        h.Write((byte)0);
        h.Write(key);
        h.Write(rest);
        h.Flush();
        return blob.ToArray();
    }

    #endregion
}
