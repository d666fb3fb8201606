/*
 * Builds filtered star triangles from image peaks or catalogue stars, fits a linear mapping from
 * pixel coordinates to the WCS projected plane using matched triangles, rotates catalogue stars so
 * they can be box-filtered around a search centre, and builds a table of declination bands split
 * into RA tiles. generateTriangles fills a caller-owned list for one slice of index combinations
 * and reports its outcome through a shared Status list, so several slices can be processed
 * independently. computeAstrometryConstants reads _peaks, _cataloguestars, ImageTriangles and
 * CatalogueTriangles, so those must already hold the generated and matched triangles.
 * findCatalogueStars runs coordinateTranformation on the star list with the centre appended, and
 * fillASTAPAreas rebuilds _ASTAPAreas from scratch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using System.Drawing.Imaging;
using System.Data.SqlClient;

namespace FASTTools
{
    public partial class Tools
    {
		public partial class PlateSolve
        {
			#region Triangles Generation

			/// <summary>
			/// Handles combinations C[CombinationStart] up to but not including C[CombinationEnd];
			/// each entry is a triple of indices into _peaks when IsImage is set, otherwise into
			/// _cataloguestars. Triangles whose longest side is more than five times the shortest
			/// are dropped. Catalogue triangles are also dropped if any side exceeds MaxDist, while
			/// image triangles ignore MaxDist. Success sets Status[Step] to 1 and any exception
			/// sets a slot to -1.
			/// </summary>
			private void generateTriangles(List<Triangle> TrianglePartition, List<int[]> C, int CombinationStart, int CombinationEnd, double MaxDist, bool IsImage, List<int> Status, int Step)
			{
				try
				{
					if (IsImage)
						for (int i = CombinationStart; i < CombinationEnd; i++)
						{
							int[] c = C[i];

							float d12, d13, d23, min, max;

							// Image sides are measured in pixel units from the peak X and Y
							// positions.
							d12 = (float)tools.Distance(_peaks[c[0]].X, _peaks[c[0]].Y, _peaks[c[1]].X, _peaks[c[1]].Y);
							d13 = (float)tools.Distance(_peaks[c[0]].X, _peaks[c[0]].Y, _peaks[c[2]].X, _peaks[c[2]].Y);
							d23 = (float)tools.Distance(_peaks[c[1]].X, _peaks[c[1]].Y, _peaks[c[2]].X, _peaks[c[2]].Y);

							List<TriangleVertice> Vertices = computeTriangleAngles(_peaks[c[0]].X, _peaks[c[0]].Y, _peaks[c[1]].X, _peaks[c[1]].Y, _peaks[c[2]].X, _peaks[c[2]].Y, c[0], c[1], c[2]);
							List<float> sides = new List<float>();
							sides.Add(d12);
							sides.Add(d13);
							sides.Add(d23);

							// After the descending sort, sides[0] is the longest and sides[2] the
							// shortest.
							sides = sides.OrderByDescending(s => s).ToList();

							max = sides[0];
							min = sides[2];

							// Example: sides 10, 4 and 3 give 10 / 3 ≈ 3.33 and are kept, while
							// sides 11, 4 and 2 give 5.5 and are skipped; a zero-length side with
							// a nonzero longest side gives float infinity, so that triangle is
							// skipped as well.
							if (max / min > 5)
								continue;

							// Each ID is paired with the angle from the same vertex entry, so
							// every angle stays tied to its star index; the vertex order is the
							// one returned by computeTriangleAngles.
							Triangle Element = new Triangle();
							Element.ID1 = Vertices[0].ID;
							Element.Angle1 = Vertices[0].Angle;
							Element.ID2 = Vertices[1].ID;
							Element.Angle2 = Vertices[1].Angle;
							Element.ID3 = Vertices[2].ID;
							Element.Angle3 = Vertices[2].Angle;
							Element.Perimeter = sides[0] + sides[1] + sides[2];
							TrianglePartition.Add(Element);
						}
					else
						for (int i = CombinationStart; i < CombinationEnd; i++)
						{
							int[] c = C[i];

							float d12, d13, d23, min, max;

							d12 = (float)tools.Distance(_cataloguestars[c[0]].Xwcs, _cataloguestars[c[0]].Ywcs, _cataloguestars[c[1]].Xwcs, _cataloguestars[c[1]].Ywcs);
							d13 = (float)tools.Distance(_cataloguestars[c[0]].Xwcs, _cataloguestars[c[0]].Ywcs, _cataloguestars[c[2]].Xwcs, _cataloguestars[c[2]].Ywcs);
							d23 = (float)tools.Distance(_cataloguestars[c[1]].Xwcs, _cataloguestars[c[1]].Ywcs, _cataloguestars[c[2]].Xwcs, _cataloguestars[c[2]].Ywcs);

							// Only the catalogue branch rejects triangles with any side longer
							// than MaxDist, in Xwcs/Ywcs units.
							if (d12 > MaxDist || d13 > MaxDist || d23 > MaxDist)
								continue;

							List<TriangleVertice> Vertices = computeTriangleAngles(_cataloguestars[c[0]].Xwcs, _cataloguestars[c[0]].Ywcs, _cataloguestars[c[1]].Xwcs, _cataloguestars[c[1]].Ywcs, _cataloguestars[c[2]].Xwcs, _cataloguestars[c[2]].Ywcs, c[0], c[1], c[2]);
							List<float> sides = new List<float>();
							sides.Add(d12);
							sides.Add(d13);
							sides.Add(d23);

							sides = sides.OrderByDescending(s => s).ToList();

							max = sides[0];
							min = sides[2];

							if (max / min > 5)
								continue;

							Triangle Element = new Triangle();
							Element.ID1 = Vertices[0].ID;
							Element.Angle1 = Vertices[0].Angle;
							Element.ID2 = Vertices[1].ID;
							Element.Angle2 = Vertices[1].Angle;
							Element.ID3 = Vertices[2].ID;
							Element.Angle3 = Vertices[2].Angle;
							Element.Perimeter = sides[0] + sides[1] + sides[2];
							TrianglePartition.Add(Element);
						}

					// Reached only if the whole slice finished without throwing.
					Status[Step] = 1;
				}
				catch (Exception e)
				{
					_errormessage = e.Message;
					// If Step is beyond the end of Status, the write of 1 above throws and control
					// lands here; the failure is then recorded in the last slot so it is still
					// visible to the caller.
					if (Step > Status.Count - 1)
						Status[Status.Count - 1] = -1;
					else
						Status[Step] = -1;
				}

				return;
			}

			#endregion
				
			#region Astrometry Computation

			/// <summary>
			///   Solve the linear astrometry equations using the match triangle specified  
			/// </summary>
			/// <param name="Match"></param>
			/// <param name="WCSConverter"></param>
			/// <returns>
			///   List of Vector<double> solutions of the astrometry problem.
			///   The first Vector<double> is the RA solution (a*x + b*y + c = RA)
			///   The second Vector<double> is the DEC solution (a*x + b*y + c = DEC) 
			/// </returns>
			private List<Vector<double>> computeAstrometryConstants(MatchT Match, WCS WCSConverter)
			{
				PolarCoordinates pc = new PolarCoordinates();
				RectangularCoordinates rc = new RectangularCoordinates();

				// Pixel positions of the three image vertices; vertex k of the image triangle is
				// paired with vertex k of the catalogue triangle, so the fit depends on both
				// triangles storing corresponding vertices in the same order.
				double x1 = _peaks[ImageTriangles[Match.ImageTriangleID].ID1].X;
				double x2 = _peaks[ImageTriangles[Match.ImageTriangleID].ID2].X;
				double x3 = _peaks[ImageTriangles[Match.ImageTriangleID].ID3].X;
				double y1 = _peaks[ImageTriangles[Match.ImageTriangleID].ID1].Y;
				double y2 = _peaks[ImageTriangles[Match.ImageTriangleID].ID2].Y;
				double y3 = _peaks[ImageTriangles[Match.ImageTriangleID].ID3].Y;

				// Each catalogue vertex is projected by FromRADECToXY, and the same pc object is
				// reused for all three; the targets of the fit are these projected X and Y values.
				pc.RA = _cataloguestars[CatalogueTriangles[Match.CatalogTriangleID].ID1].RA;
				pc.DEC = _cataloguestars[CatalogueTriangles[Match.CatalogTriangleID].ID1].DEC;
				rc = WCSConverter.FromRADECToXY(pc);

				double _x1 = rc.X;
				double _y1 = rc.Y;

				pc.RA = _cataloguestars[CatalogueTriangles[Match.CatalogTriangleID].ID2].RA;
				pc.DEC = _cataloguestars[CatalogueTriangles[Match.CatalogTriangleID].ID2].DEC;
				rc = WCSConverter.FromRADECToXY(pc);

				double _x2 = rc.X;
				double _y2 = rc.Y;

				pc.RA = _cataloguestars[CatalogueTriangles[Match.CatalogTriangleID].ID3].RA;
				pc.DEC = _cataloguestars[CatalogueTriangles[Match.CatalogTriangleID].ID3].DEC;
				rc = WCSConverter.FromRADECToXY(pc);

				double _x3 = rc.X;
				double _y3 = rc.Y;

				//Find the linear astrometry solutions
				Matrix<double> A = Matrix<double>.Build.Dense(3, 3);
				Vector<double> bRA = Vector<double>.Build.Dense(3);
				Vector<double> bDEC = Vector<double>.Build.Dense(3);
				Vector<double> solRA = Vector<double>.Build.Dense(3);
				Vector<double> solDEC = Vector<double>.Build.Dense(3);

				double[] fRA = new double[3];
				double[] fDEC = new double[3];
				fRA[0] = _x1;
				fRA[1] = _x2;
				fRA[2] = _x3;
				fDEC[0] = _y1;
				fDEC[1] = _y2;
				fDEC[2] = _y3;
				bRA.SetValues(fRA);
				bDEC.SetValues(fDEC);

				// Rows of the form [x, y, 1] make the solution vector (a, b, c) satisfy a*x + b*y
				// + c = target, and the same A serves both targets.
				A.SetRow(0, Vector<double>.Build.Dense(new[] { x1, y1, 1.0 }));
				A.SetRow(1, Vector<double>.Build.Dense(new[] { x2, y2, 1.0 }));
				A.SetRow(2, Vector<double>.Build.Dense(new[] { x3, y3, 1.0 }));

				// With three points A is square, so this is an exact solve; three collinear peaks
				// make A singular. Example: peaks (0,0), (10,0) and (0,10) whose targets equal the
				// pixel coordinates give solRA = (1, 0, 0) and solDEC = (0, 1, 0).
				solRA = A.Solve(bRA);
				solDEC = A.Solve(bDEC);

				var result = new List<Vector<double>>();
				result.Add(solRA);
				result.Add(solDEC);

				return result;
			}

			/// <summary>
			///   Solve the linear astrometry equations using the match triangles specified  
			/// </summary>
			/// <param name="Matches"></param>
			/// <param name="WCSConverter"></param>
			/// <returns>
			///   List of Vector<double> solutions of the astrometry problem.
			///   The first Vector<double> is the RA solution (a*x + b*y + c = RA)
			///   The second Vector<double> is the DEC solution (a*x + b*y + c = DEC) 
			/// </returns>
			private List<Vector<double>> computeAstrometryConstants(List<MatchT> Matches, WCS WCSConverter)
			{
				PolarCoordinates pc = new PolarCoordinates();
				RectangularCoordinates rc = new RectangularCoordinates();
				// Each match contributes three rows, so n matches give a 3n-by-3 system; for more
				// than one match Math.NET's Solve returns a least-squares fit, and with one match
				// the result equals the single-triangle overload.
				Matrix<double> A = Matrix<double>.Build.Dense(3 * Matches.Count, 3);
				double[] fRA = new double[3 * Matches.Count];
				double[] fDEC = new double[3 * Matches.Count];
				Vector<double> bRA = Vector<double>.Build.Dense(3 * Matches.Count);
				Vector<double> bDEC = Vector<double>.Build.Dense(3 * Matches.Count);
				Vector<double> solRA = Vector<double>.Build.Dense(3);
				Vector<double> solDEC = Vector<double>.Build.Dense(3);

				int i = 0;
				foreach (MatchT Match in Matches)
				{
					double x1 = _peaks[ImageTriangles[Match.ImageTriangleID].ID1].X;
					double x2 = _peaks[ImageTriangles[Match.ImageTriangleID].ID2].X;
					double x3 = _peaks[ImageTriangles[Match.ImageTriangleID].ID3].X;
					double y1 = _peaks[ImageTriangles[Match.ImageTriangleID].ID1].Y;
					double y2 = _peaks[ImageTriangles[Match.ImageTriangleID].ID2].Y;
					double y3 = _peaks[ImageTriangles[Match.ImageTriangleID].ID3].Y;

					pc.RA = _cataloguestars[CatalogueTriangles[Match.CatalogTriangleID].ID1].RA;
					pc.DEC = _cataloguestars[CatalogueTriangles[Match.CatalogTriangleID].ID1].DEC;
					rc = WCSConverter.FromRADECToXY(pc);

					double _x1 = rc.X;
					double _y1 = rc.Y;

					pc.RA = _cataloguestars[CatalogueTriangles[Match.CatalogTriangleID].ID2].RA;
					pc.DEC = _cataloguestars[CatalogueTriangles[Match.CatalogTriangleID].ID2].DEC;
					rc = WCSConverter.FromRADECToXY(pc);

					double _x2 = rc.X;
					double _y2 = rc.Y;

					pc.RA = _cataloguestars[CatalogueTriangles[Match.CatalogTriangleID].ID3].RA;
					pc.DEC = _cataloguestars[CatalogueTriangles[Match.CatalogTriangleID].ID3].DEC;
					rc = WCSConverter.FromRADECToXY(pc);

					double _x3 = rc.X;
					double _y3 = rc.Y;

					// fRA and fDEC are reused and overwritten on every match; they are copied into
					// rows i to i+2 before the three SetRow calls advance i, which keeps the
					// targets aligned with their rows.
					fRA[0] = _x1;
					fRA[1] = _x2;
					fRA[2] = _x3;
					fDEC[0] = _y1;
					fDEC[1] = _y2;
					fDEC[2] = _y3;
					bRA.SetSubVector(i, 3, Vector<double>.Build.Dense(fRA));
					bDEC.SetSubVector(i, 3, Vector<double>.Build.Dense(fDEC));

					A.SetRow(i++, Vector<double>.Build.Dense(new[] { x1, y1, 1.0 }));
					A.SetRow(i++, Vector<double>.Build.Dense(new[] { x2, y2, 1.0 }));
					A.SetRow(i++, Vector<double>.Build.Dense(new[] { x3, y3, 1.0 }));
				}

				//Find the linear astrometry solutions
				solRA = A.Solve(bRA);
				solDEC = A.Solve(bDEC);

				var result = new List<Vector<double>>();
				result.Add(solRA);
				result.Add(solDEC);

				return result;
			}

			#endregion

			#region Find Center Point
			/// <summary>
			/// Rewrites RATransformed and DECTransformed on every star in place, in two passes. It
			/// returns false on any exception, which can leave some stars already updated. An empty
			/// list makes First() throw, so it also returns false.
			/// </summary>
			private bool coordinateTranformation(List<CatalogueStar> Stars, PolarCoordinates ReferencePoint)
			{
				double denominator = -ReferencePoint.DEC;
				// The first rotation angle is minus the reference DEC when the reference RA is at
				// most 180 and plus DEC otherwise. Example: a reference at (100, 30) gives -30,
				// and one at (200, 30) gives 30.
				denominator = ReferencePoint.RA <= 180 ? -ReferencePoint.DEC : ReferencePoint.DEC;

				try
				{
					foreach (CatalogueStar catstar in Stars)
					{
						RectangularCoordinates rc = tools.FromPolarToCartesian(new PolarCoordinates(catstar.RA, catstar.DEC));
						RectangularCoordinates rcrot = tools.PolarRotation(rc, denominator, 0, 0);
						PolarCoordinates pc = tools.FromCartesianToPolar(rcrot);
						catstar.RATransformed = pc.RA;
						catstar.DECTransformed = pc.DEC;
					}

					// When the wrap-around gap 360 - maxRA + minRA is smaller than the direct
					// span, the stars straddle 0/360 and centerRA stays 0; otherwise it is the
					// midpoint. Example: min 10 and max 50 give a gap of 320, so the centre is 30
					// and the displacement is 150; min 5 and max 355 give a gap of 10, so the
					// centre is 0 and the displacement is 180.
					double displacement = 180d;
					double maxRA = Stars.OrderByDescending(s => s.RATransformed).First().RATransformed;
					double minRA = Stars.OrderBy(s => s.RATransformed).First().RATransformed;
					double centerRA = 0d;
					if (!(360 - maxRA + minRA < maxRA - minRA))
						centerRA = (minRA + maxRA) / 2;
					displacement -= centerRA;

					// The second pass starts from the first-pass results and rotates every star,
					// including any entry a caller appended, by the same -displacement.
					foreach (CatalogueStar catstar in Stars)
					{
						RectangularCoordinates rc = tools.FromPolarToCartesian(new PolarCoordinates(catstar.RATransformed, catstar.DECTransformed));
						RectangularCoordinates rcrot = tools.PolarRotation(rc, 0, 0, -displacement);
						PolarCoordinates pc = tools.FromCartesianToPolar(rcrot);
						catstar.RATransformed = pc.RA;
						catstar.DECTransformed = pc.DEC;
					}
				}
				catch (Exception)
				{
					return false;
				}

				return true;
			}

			/// <summary>
			///   Filter the input list of Catalogue star given the reference center and the search radius 
			/// </summary>
			/// <param name="Stars"></param>
			/// <param name="MaxStars"></param>
			/// <param name="InitRA"></param>
			/// <param name="InitDEC"></param>
			/// <param name="SearchRadius"></param>
			private List<CatalogueStar> findCatalogueStars(List<CatalogueStar> Stars, int MaxStars, double InitRA, double InitDEC, double SearchRadius)
			{
				try
				{
					//Find the original center star
					PolarCoordinates centrepc = new PolarCoordinates();
					centrepc.RA = InitRA;
					centrepc.DEC = InitDEC;
					CatalogueStar cs = new CatalogueStar();
					cs.RA = centrepc.RA;
					cs.DEC = centrepc.DEC;

					// The centre is put through the same two rotations as the stars, in the same
					// call, so it gets the same RA shift and can be compared with their transformed
					// coordinates.
					Stars.Add(cs);
					coordinateTranformation(Stars, centrepc);
					Stars.Remove(cs);
					centrepc.RA = cs.RATransformed;
					centrepc.DEC = cs.DECTransformed;

					//Filter the catalogue star given the radii and the input magnitude
					double newradius;
					// The search radius is turned into a half-width at the transformed centre DEC
					// and then widened by 20%; for example, a half-width of 2.5 becomes 3.0.
					newradius = tools.ReverseAngularSeparation(centrepc.DEC, SearchRadius);
					newradius *= 1.2;
					// The box is square in transformed RA/DEC, uses strict bounds, and is not
					// wrapped at 0/360.
					Stars = Stars.Where(s => s.DECTransformed > centrepc.DEC - newradius && s.DECTransformed < centrepc.DEC + newradius &&
											 s.RATransformed > centrepc.RA - newradius && s.RATransformed < centrepc.RA + newradius).ToList();//filter in the rotated plane to avoid gimbal lock issues
					// Ascending magnitude puts the brightest stars first; fewer than MaxStars are
					// returned when fewer stars pass the box.
					Stars = Stars.OrderBy(x => x.Magnitude).Take(MaxStars).ToList();

					return Stars;
				}
				catch (Exception e)
				{
					_errormessage = e.Message;
					return null;
				}
			}
			#endregion

			#region fillASTAPAreas

			/// <summary>
			/// Defines 18 declination bands placed symmetrically about the equator, with tile
			/// counts 1, 4, 8 and so on up to 32, and the same counts in reverse order for the
			/// northern bands. Each band is then expanded into equal RA tiles, and _ASTAPAreas is
			/// replaced with the expanded list.
			/// </summary>
			private void fillASTAPAreas()
			{
				ASTAPAreasStruct area;
				area = new ASTAPAreasStruct();
				// Clearing first makes the expansion loop read only the 18 bands added below.
				_ASTAPAreas.Clear();

				// area 1: from -90 to -85.23
				area.DECFrom = -90;
				area.DECTo = -85.23224404;
				area.Code = "01";
				area.Tiles = 1;
				// RA bounds are set only in bands 1 and 18, so bands 2 to 17 carry 0 to 360
				// forward; their per-tile ranges are assigned during expansion.
				area.RAFrom = 0;
				area.RATo = 360;
				_ASTAPAreas.Add(area);

				// area 2: from -85.23 to -75.663
				area.DECFrom = -85.23224404;
				area.DECTo = -75.66348756;
				area.Code = "02";
				area.Tiles = 4;
				_ASTAPAreas.Add(area);


				// area 3: from -75.663 to -65.992
				area.DECFrom = -75.66348756;
				area.DECTo = -65.99286637;
				area.Code = "03";
				area.Tiles = 8;
				_ASTAPAreas.Add(area);


				// area 4: from -65.992 to -56.145
				area.DECFrom = -65.99286637;
				area.DECTo = -56.14497387;
				area.Code = "04";
				area.Tiles = 12;
				_ASTAPAreas.Add(area);


				// area 5: from -56.145 to -46.0316
				area.DECFrom = -56.14497387;
				area.DECTo = -46.03163067;
				area.Code = "05";
				area.Tiles = 16;
				_ASTAPAreas.Add(area);


				// area 6: from -46.0316 to -35.543
				area.DECFrom = -46.03163067;
				area.DECTo = -35.54307745;
				area.Code = "06";
				area.Tiles = 20;
				_ASTAPAreas.Add(area);


				// area 7: from -35.543 to -24.533
				area.DECFrom = -35.54307745;
				area.DECTo = -24.53348115;
				area.Code = "07";
				area.Tiles = 24;
				_ASTAPAreas.Add(area);

				// area 8: from -24.533 to -12.794
				area.DECFrom = -24.53348115;
				area.DECTo = -12.79440589;
				area.Code = "08";
				area.Tiles = 28;
				_ASTAPAreas.Add(area);

				// area 9: from -12.794 to 0
				area.DECFrom = -12.79440589;
				area.DECTo = 0;
				area.Code = "09";
				area.Tiles = 32;
				_ASTAPAreas.Add(area);

				// area 10: from 0 to 12.794
				area.DECFrom = 0;
				area.DECTo = 12.79440589;
				area.Code = "10";
				area.Tiles = 32;
				_ASTAPAreas.Add(area);


				//area 11: from 12.794 to 24.533
				area.DECFrom = 12.79440589;
				area.DECTo = 24.53348115;
				area.Code = "11";
				area.Tiles = 28;
				_ASTAPAreas.Add(area);

				//area 12: from 24.533 to 35.543
				area.DECFrom = 24.53348115;
				area.DECTo = 35.54307745;
				area.Code = "12";
				area.Tiles = 24;
				_ASTAPAreas.Add(area);

				//area 13: from 35.543 to 46.0316
				area.DECFrom = 35.54307745;
				area.DECTo = 46.03163067;
				area.Code = "13";
				area.Tiles = 20;
				_ASTAPAreas.Add(area);


				//area 14: from 46.0316 to 56.145
				area.DECFrom = 46.03163067;
				area.DECTo = 56.14497387;
				area.Code = "14";
				area.Tiles = 16;
				_ASTAPAreas.Add(area);

				//area 15: from 56.145 to 65.9929
				area.DECFrom = 56.14497387;
				area.DECTo = 65.99286637;
				area.Code = "15";
				area.Tiles = 12;
				_ASTAPAreas.Add(area);

				//area 16: from 65.9929 to 75.663
				area.DECFrom = 65.99286637;
				area.DECTo = 75.66348756;
				area.Code = "16";
				area.Tiles = 8;
				_ASTAPAreas.Add(area);

				//area 17: from 75.663 to 85.23
				area.DECFrom = 75.66348756;
				area.DECTo = 85.23224404;
				area.Code = "17";
				area.Tiles = 4;
				_ASTAPAreas.Add(area);


				//area 18: from 85.23 to 90
				area.DECFrom = 85.23224404;
				area.DECTo = 90;
				area.Code = "18";
				area.Tiles = 1;
				area.RAFrom = 0;
				area.RATo = 360;
				_ASTAPAreas.Add(area);

				// Single-tile bands keep their code, such as "01". Multi-tile bands append a
				// two-digit index and split 360 degrees evenly; for example, band "02" with 4
				// tiles gives "0201" to "0204" covering 0–90, 90–180, 180–270 and 270–360. IDs run
				// continuously from 0, and the 145 tiles per hemisphere give 290 entries with IDs
				// 0 to 289.
				List<ASTAPAreasStruct> ASTAPAreasNew = new List<ASTAPAreasStruct>();
				int j = 0;
				foreach (ASTAPAreasStruct a in _ASTAPAreas)
					if (a.Tiles == 1)
					{
						ASTAPAreasStruct temp;
						temp = new ASTAPAreasStruct();
						temp.ID = j++;
						temp.Code = a.Code;
						temp.DECFrom = a.DECFrom;
						temp.DECTo = a.DECTo;
						temp.RAFrom = a.RAFrom;
						temp.RATo = a.RATo;
						temp.Tiles = a.Tiles;
						ASTAPAreasNew.Add(temp);
					}
					else
					{
						for (int i = 0; i < a.Tiles; i++)
						{
							ASTAPAreasStruct temp;
							temp = new ASTAPAreasStruct();
							temp.ID = j++;
							temp.Code = a.Code + (i + 1).ToString("00");
							temp.DECFrom = a.DECFrom;
							temp.DECTo = a.DECTo;
							temp.RAFrom = 360d / a.Tiles * i;
							temp.RATo = 360d / a.Tiles * (i + 1);
							ASTAPAreasNew.Add(temp);
						}
					}

				// The expanded tile list replaces the 18-band list.
				_ASTAPAreas = ASTAPAreasNew.ToList();
			}
			#endregion
		}
	}
}
