// Stand-in for HelixToolkit.Wpf.SharpDX's mesh and line builders and mesh helper: they build the
// positions, triangle or line indices and normals of the shapes the program asks for.
using System;
using System.Collections.Generic;
using System.Linq;
using global::SharpDX;

namespace HelixToolkit.Wpf.SharpDX
{
    [Flags]
    public enum BoxFaces
    {
        PositiveZ = 0x1,
        NegativeZ = 0x2,
        NegativeY = 0x4,
        PositiveY = 0x8,
        NegativeX = 0x10,
        PositiveX = 0x20,
        All = PositiveZ | NegativeZ | NegativeY | PositiveY | NegativeX | PositiveX,
    }

    public class MeshBuilder
    {
        private readonly Vector3Collection _positions = new Vector3Collection();
        private readonly IntCollection _indices = new IntCollection();
        private readonly Vector3Collection _normals;
        private readonly Vector2Collection _textureCoordinates;

        /// <summary>
        /// The tangentSpace argument is ignored in this stub, so no tangents or bitangents are ever
        /// built and ToMeshGeometry3D leaves them out, unlike HelixToolkit, where passing true
        /// makes the builder collect them and put them on the mesh.
        /// </summary>
        public MeshBuilder(bool generateNormals = true, bool generateTextureCoordinates = true, bool tangentSpace = false)
        {
            _normals = generateNormals ? new Vector3Collection() : null;
            _textureCoordinates = generateTextureCoordinates ? new Vector2Collection() : null;
        }

        /// <summary>A box of the given lengths around the centre, with only the chosen faces.</summary>
        public void AddBox(Vector3 center, double xlength, double ylength, double zlength, BoxFaces faces = BoxFaces.All)
        {
            float x = (float)xlength / 2, y = (float)ylength / 2, z = (float)zlength / 2;
            if (faces.HasFlag(BoxFaces.PositiveX)) AddCubeFace(center, Vector3.UnitX, Vector3.UnitZ, x, y, z);
            if (faces.HasFlag(BoxFaces.NegativeX)) AddCubeFace(center, -Vector3.UnitX, Vector3.UnitZ, x, y, z);
            if (faces.HasFlag(BoxFaces.NegativeY)) AddCubeFace(center, -Vector3.UnitY, Vector3.UnitZ, y, x, z);
            if (faces.HasFlag(BoxFaces.PositiveY)) AddCubeFace(center, Vector3.UnitY, Vector3.UnitZ, y, x, z);
            if (faces.HasFlag(BoxFaces.PositiveZ)) AddCubeFace(center, Vector3.UnitZ, Vector3.UnitY, z, x, y);
            if (faces.HasFlag(BoxFaces.NegativeZ)) AddCubeFace(center, -Vector3.UnitZ, Vector3.UnitY, z, x, y);
        }

        /// <summary>A grid of quads through the points (rows by columns), two triangles each.</summary>
        public void AddRectangularMesh(Vector3[,] points)
        {
            int rows = points.GetLength(0), columns = points.GetLength(1);
            int start = _positions.Count;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    _positions.Add(points[i, j]);
                    _textureCoordinates?.Add(new Vector2((float)j / Math.Max(1, columns - 1), (float)i / Math.Max(1, rows - 1)));
                }
            }
            for (int i = 0; i + 1 < rows; i++)
            {
                for (int j = 0; j + 1 < columns; j++)
                {
                    int a = start + i * columns + j, b = a + 1, c = a + columns, d = c + 1;
                    _indices.AddRange(new[] { a, c, b, b, c, d });
                }
            }
            if (_normals != null)
            {
                var mesh = new MeshGeometry3D { Positions = _positions, Indices = _indices };
                var normals = MeshGeometryHelper.CalculateNormals(mesh);
                for (int k = _normals.Count; k < _positions.Count; k++)
                {
                    _normals.Add(normals[k]);
                }
            }
        }

        public MeshGeometry3D ToMeshGeometry3D()
        {
            return new MeshGeometry3D
            {
                Positions = new Vector3Collection(_positions),
                Indices = new IntCollection(_indices),
                Normals = _normals != null ? new Vector3Collection(_normals) : null,
                TextureCoordinates = _textureCoordinates != null ? new Vector2Collection(_textureCoordinates) : null,
            };
        }

        public MeshGeometry3D ToMesh()
        {
            return ToMeshGeometry3D();
        }

        /// <summary>One face of a box: <paramref name="normal"/> out of it at <paramref name="distance"/>, <paramref name="up"/> along its side.</summary>
        private void AddCubeFace(Vector3 center, Vector3 normal, Vector3 up, float distance, float width, float height)
        {
            var right = Vector3.Cross(normal, up);
            var n = normal * distance;
            up *= height;
            right *= width;
            int start = _positions.Count;
            _positions.Add(center + n - right - up);
            _positions.Add(center + n + right - up);
            _positions.Add(center + n + right + up);
            _positions.Add(center + n - right + up);
            for (int k = 0; k < 4; k++)
            {
                _normals?.Add(normal);
            }
            _textureCoordinates?.AddRange(new[] { new Vector2(1, 1), new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 0) });
            _indices.AddRange(new[] { start + 2, start + 1, start, start + 3, start + 2, start });
        }
    }

    public class LineBuilder
    {
        private readonly Vector3Collection _positions = new Vector3Collection();
        private readonly IntCollection _indices = new IntCollection();

        public void AddLine(Vector3 start, Vector3 end)
        {
            _indices.Add(_positions.Count);
            _positions.Add(start);
            _indices.Add(_positions.Count);
            _positions.Add(end);
        }

        public LineGeometry3D ToLineGeometry3D()
        {
            return new LineGeometry3D { Positions = new Vector3Collection(_positions), Indices = new IntCollection(_indices) };
        }
    }

    public static class MeshGeometryHelper
    {
        /// <summary>The vertex normals: the normalised sum of the normals of the triangles at each vertex.</summary>
        public static Vector3Collection CalculateNormals(MeshGeometry3D mesh)
        {
            var normals = new Vector3Collection(Enumerable.Repeat(Vector3.Zero, mesh.Positions.Count));
            var indices = mesh.Indices ?? new IntCollection();
            for (int i = 0; i + 2 < indices.Count; i += 3)
            {
                int a = indices[i], b = indices[i + 1], c = indices[i + 2];
                var n = Vector3.Cross(mesh.Positions[b] - mesh.Positions[a], mesh.Positions[c] - mesh.Positions[a]);
                normals[a] += n;
                normals[b] += n;
                normals[c] += n;
            }
            for (int i = 0; i < normals.Count; i++)
            {
                normals[i] = Vector3.Normalize(normals[i]);
            }
            return normals;
        }
    }
}
