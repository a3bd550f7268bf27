/*
 * Chains imported shapes end to end before registering them, and checks whether the tool paths of
 * shapes interfere with each other. The chaining walks a source list and pulls out each shape
 * whose start or end meets the current end, marking both sides of each joint as connected.
 * ToolOffsetJudgeWarning finds the head of a group through GetPrevPath and walks the group through
 * GetNextPath. For each pair of shapes that share no end point, it dispatches on the two offset
 * types (line, arc, ellipse) to a pair routine. The line-line, line-arc and arc-line routines
 * build a band half the tool size either side of a line or an arc, then test the other shape
 * against it with the geometry helpers at the end. Group walks depend on the order of jgShapeList
 * together with IsConnectStartSide and IsConnectEndSide.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace fenvovo
{
	/// <summary>
	/// JG形状管理クラス
	/// </summary>
	// --------------------------------------------------------------
	internal partial class JGShapeMng
	// --------------------------------------------------------------
	{
		// --------------------------------------------------------------
		/// <summary>
		/// [import]形状自動連結機能サブ
		/// </summary>
		/// <param name="baseShape"></param>
		/// <param name="listSrcImport"></param>
		// --------------------------------------------------------------
		private void AutoConnectFuncSub_Import(JgShape baseShape, List<JgShape> listSrcImport)
		// --------------------------------------------------------------
		{
			//--------------------------------
			// 形状整列用リスト作成
			//--------------------------------
			List<JgShape> listArrayShape = new List<JgShape>();
			// baseShape opens the chain and is removed from the source list so it cannot be
			// matched as its own successor. listSrcImport is changed in place: when the method
			// returns, it holds just the shapes that were not joined to the chain.
			listArrayShape.Add(baseShape);
			listSrcImport.Remove(baseShape);
			JgShape chkshape = baseShape;
			JgShape foundshape = null;
			// Each pass adds one shape, so the loop ends when the source list is empty or when no
			// remaining shape touches the current end. The chain only grows from its far end,
			// never from baseShape's start, so a shape that touches only an earlier joint is left
			// in the source list.
			while (0 < listSrcImport.Count)
			{
				//-------------------
				// [P2]↔[P1]端点検索
				//-------------------
				int findIdx = listSrcImport.FindIndex(
					delegate(JgShape s)
					{
						// A start match is tried first. The first remaining shape whose Pt1 equals
						// the current Pt2, as judged by isEqualsPt, continues in its stored
						// direction.
						return isEqualsPt(chkshape.Pt2, s.Pt1);
					});
				// [P2]↔[P2]端点検索
				if (findIdx < 0)
				{
					// Only when no start matches is a shape sought whose Pt2 equals the current
					// Pt2; such a shape points back at the chain.
					findIdx = listSrcImport.FindIndex(
						delegate(JgShape s)
						{
							return isEqualsPt(chkshape.Pt2, s.Pt2);
						});
					if (findIdx < 0) break;	// 検索に失敗したら着眼図形はこれ以上追加することは無いので終了。
					// The next pass searches from the found shape's Pt2, so swapStartEndPt is
					// applied first to turn the backwards shape around before it is linked.
					swapStartEndPt(listSrcImport[findIdx]);	// 表裏始終点交換
				}
				foundshape = listSrcImport[findIdx];

				// 発見図形を着眼図形にリンク
				chkshape.IsConnectEndSide = true;
				// Only the inner sides of each joint are flagged. baseShape's start and the last
				// shape's end keep whatever flags they came with.
				foundshape.IsConnectStartSide = true;
				// The start takes the value of the previous end instead of keeping its own, so
				// both shapes at a joint carry the same coordinate.
				foundshape.Pt1 = chkshape.Pt2;

				// 発見図形を「図形整列用リスト」に移動
				listArrayShape.Add(foundshape);
				// Removing the found shape keeps it from being matched again. Each pass shrinks
				// the list by one, which is what makes the loop finish.
				listSrcImport.Remove(foundshape);

				// 発見図形を着眼センターラインに設定
				chkshape = foundshape;
			}

			// The project is marked edited whenever this runs, even when the chain holds baseShape
			// alone. Every chained shape is then registered in chain order as a new shape on the
			// active layer, built from its three points, their R values and its two connect flags.
			isEditedProj = true;

			//--------------------------------
			// 新規赤プロ形状で登録
			//--------------------------------
			listArrayShape.ForEach(s =>
			{
				// 赤データとして登録
				RegistNewShapeByCoordinate(
					s.ShapeType,
					s.Pt1.X, s.Pt1.Y, s.Pt1.Z, s.Pt1.R, null,
					s.Pt2.X, s.Pt2.Y, s.Pt2.Z, s.Pt2.R, null,
					s.Pt3.X, s.Pt3.Y, s.Pt3.Z, s.Pt3.R, null,
					s.IsConnectStartSide, s.IsConnectEndSide,
					AppSettings.ActiveLayer, -1);
			});

		}
		// ----------------------------------------------------------
		/// <summary>
		/// ツールオフセット干渉チェック
		/// </summary>
		/// <param name="shape"></param>
		/// <returns></returns>
		// ----------------------------------------------------------
		private bool ToolOffsetJudgeWarning(JgShape shape)
		// ----------------------------------------------------------
		{
			// Returns true at the first pair of shapes whose tool paths interfere. Returns false
			// when no pair does, or when ToolWarLvl is OFF or an unlisted level. Both checking
			// modes start from the head of the group that holds shape, so any member of the group
			// gives the same walk.
			JgShape chkshape = shape;
			JgShape retshape = null;
			JgShape pathshape = null;
			JgShape finishshape = null;
			JgShape findshape = null;
			// fRet holds the result of the latest pair routine. fNextRet and fNextChk record
			// whether the outer and inner walks have a next shape.
			bool fRet = false;
			bool fNextRet = false;
			bool fNextChk = false;

			switch (ProjectMng.ToolWarLvl)
			{
				case (int)ToolWarningLevel.ON:
					//---------------------
					// パスグループ内図形
					//---------------------
					// パスグループの先頭図形を取得
					while (GetPrevPath(chkshape, ref pathshape)) chkshape = pathshape;
					retshape = chkshape;

					do
					{
						// The outer walk's successor is fetched now and applied at the bottom of
						// the loop, so the inner walk can run over the whole group with its own
						// cursor.
						fNextRet = GetNextPath(retshape, ref finishshape);
						// The inner walk restarts at the head for every outer shape, so each pair
						// of group members is seen in both orders. The order matters because
						// line-arc and arc-line pairs go to different routines.
						findshape = chkshape;
						do
						{
							fNextChk = GetNextPath(findshape, ref pathshape);
							// Pairs that share an end point in XY, in any of the four
							// combinations, are skipped. This drops a shape paired with itself and
							// neighbours meeting at a joint. The test uses exact equality of X and
							// Y and ignores Z. Example: a line ending at (10,0) and an arc
							// starting at (10,0) are never compared.
							if (!(retshape.Pt1.X == findshape.Pt1.X && retshape.Pt1.Y == findshape.Pt1.Y) &&
								!(retshape.Pt2.X == findshape.Pt2.X && retshape.Pt2.Y == findshape.Pt2.Y) &&
								!(retshape.Pt2.X == findshape.Pt1.X && retshape.Pt2.Y == findshape.Pt1.Y) &&
								!(retshape.Pt1.X == findshape.Pt2.X && retshape.Pt1.Y == findshape.Pt2.Y))
							{
								// ShapeOffsetType is read right after these calls, so both shapes
								// are refreshed by SetShapeOffsetType before dispatch.
								SetShapeOffsetType(retshape);
								SetShapeOffsetType(findshape);

								// In this mode only line and arc pairs are dispatched, each to its
								// PathGrp routine, which works on the tool offset points of both
								// shapes. Pairs of any other type are passed over.
								switch (retshape.ShapeOffsetType)
								{
									case ShapeOffsetType.line:
										switch (findshape.ShapeOffsetType)
										{
											case ShapeOffsetType.line:
												DebugMng.DPRINTF(" [pathgrp line-line]");
												fRet = WarningOffsetLineAndLinePathGrp(retshape, findshape);
												if (fRet) return true;
												break;
											case ShapeOffsetType.arc:
												DebugMng.DPRINTF(" [pathgrp line-arc]");
												fRet = WarningOffsetLineAndArcPathGrp(retshape, findshape);
												if (fRet) return true;
												break;
											default:
												break;
										}
										break;
									case ShapeOffsetType.arc:
										switch (findshape.ShapeOffsetType)
										{
											case ShapeOffsetType.line:
												DebugMng.DPRINTF(" [pathgrp arc-line]");
												fRet = WarningOffsetArcAndLinePathGrp(retshape, findshape);
												if (fRet) return true;
												break;
											case ShapeOffsetType.arc:
												DebugMng.DPRINTF(" [pathgrp arc-arc]");
												fRet = WarningOffsetArcAndArcPathGrp(retshape, findshape);
												if (fRet) return true;
												break;
											default:
												break;
										}
										break;
									default:
										break;
								}
							}
							// Ends the inner walk after the group's last shape has been paired
							// with the current outer shape.
							if (!fNextChk) break;
							findshape = pathshape;
						} while (true);

						// The outer walk stops after the last group member; control then reaches
						// the final return false.
						if (!fNextRet) break;
						retshape = finishshape;
					} while (true);
					break;

				case (int)ToolWarningLevel.ONLY_COMPLETE_OVERLAP:
					// パスグループの先頭図形を取得
					while (GetPrevPath(chkshape, ref pathshape)) chkshape = pathshape;
					// Here the group walk supplies only the checking shape. The other side of each
					// pair is every shape in jgShapeList, whichever group it belongs to.
					retshape = chkshape;
					do
					{
						// 隣を取得
						fNextRet = GetNextPath(retshape, ref finishshape);
						foreach (JgShape chkpathshape in jgShapeList)
						{
							// The same exact XY shared-end-point rule as in the ON mode skips the
							// checking shape itself and the shapes joined to it.
							if (retshape.Pt1.X == chkpathshape.Pt1.X && retshape.Pt1.Y == chkpathshape.Pt1.Y) continue;
							if (retshape.Pt2.X == chkpathshape.Pt2.X && retshape.Pt2.Y == chkpathshape.Pt2.Y) continue;
							if (retshape.Pt2.X == chkpathshape.Pt1.X && retshape.Pt2.Y == chkpathshape.Pt1.Y) continue;
							if (retshape.Pt1.X == chkpathshape.Pt2.X && retshape.Pt1.Y == chkpathshape.Pt2.Y) continue;

							SetShapeOffsetType(retshape);
							SetShapeOffsetType(chkpathshape);

							switch (retshape.ShapeOffsetType)
							{
								case ShapeOffsetType.line:
									switch (chkpathshape.ShapeOffsetType)
									{
										case ShapeOffsetType.line:
											// IsToolOffset on the other shape picks the routine.
											// When it is set, the other shape's ToolOffsetPt
											// values are compared, as in the ON mode. When it is
											// clear, the OtherGrp routine compares the band
											// against the other shape's drawn Pt values.
											if (chkpathshape.IsToolOffset)
											{
												DebugMng.DPRINTF(" [pathgrp line-line]");
												fRet = WarningOffsetLineAndLinePathGrp(retshape, chkpathshape);
												if (fRet) return true;
											}
											else
											{
												DebugMng.DPRINTF(" [othergrp line-line]");
												fRet = WarningOffsetLineAndLineOtherGrp(retshape, chkpathshape);
												if (fRet) return true;
											}
											break;
										case ShapeOffsetType.arc:
											if (chkpathshape.IsToolOffset)
											{
												DebugMng.DPRINTF(" [pathgrp line-arc]");
												fRet = WarningOffsetLineAndArcPathGrp(retshape, chkpathshape);
												if (fRet) return true;
											}
											else
											{
												DebugMng.DPRINTF(" [othergrp line-arc]");
												fRet = WarningOffsetLineAndArcOtherGrp(retshape, chkpathshape);
												if (fRet) return true;
											}
											break;
										// Ellipse pairings have no IsToolOffset branch; in this
										// mode they always go to their OtherGrp routine.
										case ShapeOffsetType.ellipse:
											DebugMng.DPRINTF(" [othergrp line-ellipse]");
											fRet = WarningOffsetLineAndellipseOtherGrp(retshape, chkpathshape);
											if (fRet) return true;
											break;
										default:
											break;
									}
									break;
								case ShapeOffsetType.arc:
									switch (chkpathshape.ShapeOffsetType)
									{
										case ShapeOffsetType.line:
											if (chkpathshape.IsToolOffset)
											{
												DebugMng.DPRINTF(" [pathgrp arc-line]");
												fRet = WarningOffsetArcAndLinePathGrp(retshape, chkpathshape);
												if (fRet) return true;
											}
											else
											{
												DebugMng.DPRINTF(" [othergrp arc-line]");
												fRet = WarningOffsetArcAndLineOtherGrp(retshape, chkpathshape);
												if (fRet) return true;
											}
											break;
										case ShapeOffsetType.arc:
											if (chkpathshape.IsToolOffset)
											{
												DebugMng.DPRINTF(" [pathgrp arc-arc]");
												fRet = WarningOffsetArcAndArcPathGrp(retshape, chkpathshape);
												if (fRet) return true;
											}
											else
											{
												DebugMng.DPRINTF(" [othergrp arc-arc]");
												fRet = WarningOffsetArcAndArcOtherGrp(retshape, chkpathshape);
												if (fRet) return true;
											}
											break;
										case ShapeOffsetType.ellipse:
											DebugMng.DPRINTF(" [othergrp arc-ellipse]");
											fRet = WarningOffsetArcAndellipseOtherGrp(retshape, chkpathshape);
											if (fRet) return true;
											break;
										default:
											break;
									}
									break;
								case ShapeOffsetType.ellipse:
									switch (chkpathshape.ShapeOffsetType)
									{
										case ShapeOffsetType.line:
											DebugMng.DPRINTF(" [othergrp ellipse-line]");
											fRet = WarningOffsetllipseAndLineOtherGrp(retshape, chkpathshape);
											if (fRet) return true;
											break;
										case ShapeOffsetType.arc:
											DebugMng.DPRINTF(" [othergrp ellipse-arc]");
											fRet = WarningOffsetllipseAndArcOtherGrp(retshape, chkpathshape);
											if (fRet) return true;
											break;
										case ShapeOffsetType.ellipse:
											DebugMng.DPRINTF(" [othergrp ellipse-ellipse]");
											fRet = WarningOffsetllipseAndellipseOtherGrp(retshape, chkpathshape);
											if (fRet) return true;
											break;
										default:
											break;
									}
									break;
								default:
									break;
							}
						}

						// 次がない場合は終了
						if (!fNextRet) break;
						retshape = finishshape;
					} while (true);

					break;
				// OFF and any level not listed skip checking altogether, so the method reports no
				// interference.
				case (int)ToolWarningLevel.OFF:
				default:
					break;
			}

			return false;
		}

		// ----------------------------------------------------------
		/// <summary>
		/// パスグループ内の前の図形を取得
		/// </summary>
		/// <returns>false at the head of the group; prev is then left as it was</returns>
		// ----------------------------------------------------------
		private bool GetPrevPath(JgShape shape, ref JgShape prev)
		// ----------------------------------------------------------
		{
			// The rule of GetPathStartIndex: a shape joined on its start side follows the shape
			// before it in the main list.
			int index = jgShapeList.IndexOf(shape);
			// A shape that is not in jgShapeList gives index -1 and so returns false. The first
			// entry also returns false, because no shape can come before it.
			if (index <= 0 || !shape.IsConnectStartSide) return false;
			prev = jgShapeList[index - 1];
			return true;
		}

		// ----------------------------------------------------------
		/// <summary>
		/// パスグループ内の次の図形を取得
		/// </summary>
		/// <returns>false at the tail of the group; next is then left as it was</returns>
		// ----------------------------------------------------------
		private bool GetNextPath(JgShape shape, ref JgShape next)
		// ----------------------------------------------------------
		{
			// The rule of GetPathEndIndex: a shape joined on its end side goes on to the shape
			// after it.
			int index = jgShapeList.IndexOf(shape);
			// A shape missing from the list, the last entry, or a shape not joined at its end each
			// return false. Only this shape's end flag is read, not the start flag of the shape
			// after it.
			if (index < 0 || index + 1 >= jgShapeList.Count || !shape.IsConnectEndSide) return false;
			next = jgShapeList[index + 1];
			return true;
		}

		// ----------------------------------------------------
		/// <summary>
		/// 線＆線干渉チェック、パスグループ含む
		/// </summary>
		/// <param name="shape"></param>
		/// <returns></returns>
		// ----------------------------------------------------
		private bool WarningOffsetLineAndLinePathGrp(JgShape chkshape, JgShape targetshape)
		// ----------------------------------------------------
		{
			// Both shapes are reduced to their ToolOffsetPt segments, and the band width plays no
			// part. Any crossing, touch or collinear overlap between the two tool paths counts as
			// interference.
			bool fRet = false;

			fRet = WarningChkRectContainsLine(
				chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, 
				targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y);

			if (fRet) return true;

			return false;
		}
		// ---------------------------------------
		/// <summary>
		/// 線＆線干渉チェック、着眼部図形が内径
		/// パスグループ含まず
		/// </summary>
		/// <param name="shape"></param>
		/// <returns></returns>
		// ---------------------------------------
		private bool WarningOffsetLineAndLineOtherGrp(JgShape chkshape, JgShape targetshape)
		// ---------------------------------------
		{
			// The plain segment test against the target's drawn points runs first. Only when it
			// fails is the target tested against a rectangle built around the checking tool path.
			bool fRet = false;

			fRet = WarningChkRectContainsLine(
				chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, 
				targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y);
			if (fRet) return true;

			// 着眼図形のオフセット図形を作る
			double p1x = chkshape.ToolOffsetPt1.X;
			double p1y = chkshape.ToolOffsetPt1.Y;
			double p2x = chkshape.ToolOffsetPt2.X;
			double p2y = chkshape.ToolOffsetPt2.Y;
			double chkp1x = 0.0f;
			double chkp1y = 0.0f;
			double fLeftdps_p1x = 0.0f;
			double fLeftdps_p1y = 0.0f;
			double fLeftdps_p2x = 0.0f;
			double fLeftdps_p2y = 0.0f;
			double fRightdps_p1x = 0.0f;
			double fRightdps_p1y = 0.0f;
			double fRightdps_p2x = 0.0f;
			double fRightdps_p2y = 0.0f;
			double chkOffdps_p1x = 0.0f;
			double chkOffdps_p1y = 0.0f;
			double chkOffdps_p2x = 0.0f;
			double chkOffdps_p2y = 0.0f;
			double chkJudge_p1x = 0.0f;
			double chkJudge_p1y = 0.0f;
			double chkJudge_p2x = 0.0f;
			double chkJudge_p2y = 0.0f;
			// XY原点まで線を回転させる
			double radian = JgMath.CulcRadian(p1x, p1y, p2x, p2y);
			radian = radian * (-1);
			JgMath.CulcRotateCoordinate(radian, p1x, p1y, p2x, p2y, ref chkp1x, ref chkp1y);
			// 左側面
			fRet = JgMath.CulcOffsetPointLine(p1x, p1y, chkp1x, chkp1y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2, 
										ref fLeftdps_p1x, ref fLeftdps_p1y, ref fLeftdps_p2x, ref fLeftdps_p2y);
			// 右側面
			fRet = JgMath.CulcOffsetPointLine(p1x, p1y, chkp1x, chkp1y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2, 
										ref fRightdps_p1x, ref fRightdps_p1y, ref fRightdps_p2x, ref fRightdps_p2y);

			// 始点側の左右を結ぶ線をオフセット
			fRet = JgMath.CulcOffsetPointLine(fLeftdps_p1x, fLeftdps_p1y, fRightdps_p1x, fRightdps_p1y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2, 
										ref chkJudge_p1x, ref chkJudge_p1y, ref chkJudge_p2x, ref chkJudge_p2y);
			// The offset start edge gives the new start corners: its first output replaces the
			// left corner and its second replaces the right corner. The end edge below is offset
			// to the opposite side and stored the same way.
			fLeftdps_p1x = chkJudge_p1x;
			fLeftdps_p1y = chkJudge_p1y;
			fRightdps_p1x = chkJudge_p2x;
			fRightdps_p1y = chkJudge_p2y;
			// 終点側の左右を結ぶ線をオフセット
			fRet = JgMath.CulcOffsetPointLine(fLeftdps_p2x, fLeftdps_p2y, fRightdps_p2x, fRightdps_p2y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2, 
										ref chkJudge_p1x, ref chkJudge_p1y, ref chkJudge_p2x, ref chkJudge_p2y);
			fLeftdps_p2x = chkJudge_p1x;
			fLeftdps_p2y = chkJudge_p1y;
			fRightdps_p2x = chkJudge_p2x;
			fRightdps_p2y = chkJudge_p2y;

			// 検査対象図形を同じ角度で回転させる
			JgMath.CulcRotateCoordinate(radian, p1x, p1y, targetshape.Pt1.X, targetshape.Pt1.Y, ref chkOffdps_p1x, ref chkOffdps_p1y);
			JgMath.CulcRotateCoordinate(radian, p1x, p1y, targetshape.Pt2.X, targetshape.Pt2.Y, ref chkOffdps_p2x, ref chkOffdps_p2y);

			// Only the left start corner and the right end corner reach RectContainsLine, as
			// opposite corners of the band.
			fRet = JgMath.RectContainsLine(fLeftdps_p1x, fLeftdps_p1y, fRightdps_p2x, fRightdps_p2y, chkOffdps_p1x, chkOffdps_p1y, chkOffdps_p2x, chkOffdps_p2y);
			if (fRet) return true;

			return false;
		}
		// ----------------------------------------------------
		/// <summary>
		/// 線＆弧状干渉チェック、パスグループ含む
		/// </summary>
		/// <param name="chkshape"></param>
		/// <param name="targetshape"></param>
		/// <returns></returns>
		// ----------------------------------------------------
		private bool WarningOffsetLineAndArcPathGrp(JgShape chkshape, JgShape targetshape)
		// ----------------------------------------------------
		{
			// Tests the checking line's tool path against the target arc's tool path. A circle
			// test runs first. Only when the circle comes within half the tool size of the line is
			// the rectangle around the line tested against the arc itself. No rotation is applied
			// here, so the rectangle is passed by its four corners.
			bool fRet = false;
			double cntx = 0.0f;
			double cnty = 0.0f;
			double l_left_p1x = 0.0f;
			double l_left_p1y = 0.0f;
			double l_left_p2x = 0.0f;
			double l_left_p2y = 0.0f;
			double l_right_p1x = 0.0f;
			double l_right_p1y = 0.0f;
			double l_right_p2x = 0.0f;
			double l_right_p2y = 0.0f;
			double arcr = 0.0f;

			double l_p1x = 0.0f;
			double l_p1y = 0.0f;
			double l_p2x = 0.0f;
			double l_p2y = 0.0f;

			fRet = JgMath.CulcOffsetPointLine(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2,
							ref l_left_p1x, ref l_left_p1y, ref l_left_p2x, ref l_left_p2y);
			fRet = JgMath.CulcOffsetPointLine(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2,
							ref l_right_p1x, ref l_right_p1y, ref l_right_p2x, ref l_right_p2y);
			// The centre comes from the arc's three offset points, and the radius is the distance
			// from that centre to the first offset point.
			fRet = JgMath.CenterFrom3pt(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y, ref cntx, ref cnty);
			arcr = JgMath.CulcDist(cntx, cnty, targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, true);

			// 直線に対して左右にある円弧のオフセットの最大値が以下の方程式に含まれているか？
			fRet = WarningChkRectContainsEllipse(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, cntx, cnty, arcr);
			// When the whole circle stays clear of the band, no part of the arc can meet it, so
			// false is returned without building the rectangle.
			if (fRet)
			{
				// ここまで来るということは微妙円弧あり
				fRet = JgMath.CulcOffsetPointLine(l_left_p1x, l_left_p1y, l_right_p1x, l_right_p1y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2,
								ref l_p1x, ref l_p1y, ref l_p2x, ref l_p2y);
				l_left_p1x = l_p1x;
				l_left_p1y = l_p1y;
				l_right_p1x = l_p2x;
				l_right_p1y = l_p2y;
				fRet = JgMath.CulcOffsetPointLine(l_left_p2x, l_left_p2y, l_right_p2x, l_right_p2y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2,
								ref l_p1x, ref l_p1y, ref l_p2x, ref l_p2y);
				l_left_p2x = l_p1x;
				l_left_p2y = l_p1y;
				l_right_p2x = l_p2x;
				l_right_p2y = l_p2y;
				// クロス確認図形生成
				fRet = WarningChkRectContainsArc(l_left_p1x, l_left_p1y, l_left_p2x, l_left_p2y, l_right_p1x, l_right_p1y, l_right_p2x,
					l_right_p2y, cntx, cnty, 
					targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, 
					targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y,
					targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y);
				if (fRet) return true;
			}

			return false;
		}
		// ----------------------------------------------------
		/// <summary>
		/// 線＆弧状干渉チェック、パスグループ含まず
		/// </summary>
		/// <param name="chkshape"></param>
		/// <param name="targetshape"></param>
		/// <returns></returns>
		// ----------------------------------------------------
		private bool WarningOffsetLineAndArcOtherGrp(JgShape chkshape, JgShape targetshape)
		// ----------------------------------------------------
		{
			// Works like the PathGrp version, but uses the target arc's drawn Pt1, Pt2 and Pt3.
			// When the arc misses the rectangle, a second test treats the target's Pt1 to Pt2
			// segment as a line, inside the same turned frame that the line-line check uses.
			bool fRet = false;
			double cntx = 0.0f;
			double cnty = 0.0f;
			double chkarc_left_p1x = 0.0f;
			double chkarc_left_p1y = 0.0f;
			double chkarc_left_p2x = 0.0f;
			double chkarc_left_p2y = 0.0f;
			double chkarc_right_p1x = 0.0f;
			double chkarc_right_p1y = 0.0f;
			double chkarc_right_p2x = 0.0f;
			double chkarc_right_p2y = 0.0f;
			double chkr = 0.0f;
			double l_p1x = 0.0f;
			double l_p1y = 0.0f;
			double l_p2x = 0.0f;
			double l_p2y = 0.0f;

			fRet = JgMath.CulcOffsetPointLine(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2,
							ref chkarc_left_p1x, ref chkarc_left_p1y, ref chkarc_left_p2x, ref chkarc_left_p2y);
			fRet = JgMath.CulcOffsetPointLine(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2,
							ref chkarc_right_p1x, ref chkarc_right_p1y, ref chkarc_right_p2x, ref chkarc_right_p2y);
			// 着眼円弧から中心座標を割り出します。
			fRet = JgMath.CenterFrom3pt(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, ref cntx, ref cnty);
			// The radius is measured from the centre to the target's drawn Pt1.
			chkr = JgMath.CulcDist(cntx, cnty, targetshape.Pt1.X, targetshape.Pt1.Y, true);

			// 検査対象図形のオフセット図形で左右の最大値が、以下の方程式にあれば着眼図形は微妙円弧あり。
			fRet = WarningChkRectContainsEllipse(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, cntx, cnty, chkr);
			// Everything below runs only when the band can reach the target's circle; otherwise
			// the method returns false.
			if (true == fRet)
			{
				// 以下のパタンで図形を作って、どちらかが外れていたら、着眼図形なし
				// 左の直線→右の円弧
				// 右の直線→左の円弧
				l_p1x = 0.0f;
				l_p1y = 0.0f;
				l_p2x = 0.0f;
				l_p2y = 0.0f;
				fRet = JgMath.CulcOffsetPointLine(chkarc_left_p1x, chkarc_left_p1y, chkarc_right_p1x, chkarc_right_p1y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2,
								ref l_p1x, ref l_p1y, ref l_p2x, ref l_p2y);
				chkarc_left_p1x = l_p1x;
				chkarc_left_p1y = l_p1y;
				chkarc_right_p1x = l_p2x;
				chkarc_right_p1y = l_p2y;
				fRet = JgMath.CulcOffsetPointLine(chkarc_left_p2x, chkarc_left_p2y, chkarc_right_p2x, chkarc_right_p2y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2,
								ref l_p1x, ref l_p1y, ref l_p2x, ref l_p2y);
				chkarc_left_p2x = l_p1x;
				chkarc_left_p2y = l_p1y;
				chkarc_right_p2x = l_p2x;
				chkarc_right_p2y = l_p2y;
				// クロス確認図形生成
				fRet = WarningChkRectContainsArc(chkarc_left_p1x, chkarc_left_p1y, chkarc_left_p2x, chkarc_left_p2y, chkarc_right_p1x, chkarc_right_p1y, chkarc_right_p2x, chkarc_right_p2y,
					cntx, cnty,
					targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y);
				if (fRet)
				{
					return true;
				}

				// 直線を単体で判定する
				double p1x = chkshape.ToolOffsetPt1.X;
				double p1y = chkshape.ToolOffsetPt1.Y;
				double p2x = chkshape.ToolOffsetPt2.X;
				double p2y = chkshape.ToolOffsetPt2.Y;
				double chkp1x = 0.0f;
				double chkp1y = 0.0f;
				double line_p1x = 0.0f;
				double line_p1y = 0.0f;
				double line_p2x = 0.0f;
				double line_p2y = 0.0f;

				// XY原点まで線を回転させる
				double radian = JgMath.CulcRadian(p1x, p1y, p2x, p2y);
				radian = radian * (-1);
				JgMath.CulcRotateCoordinate(radian, p1x, p1y, p2x, p2y, ref chkp1x, ref chkp1y);
				// 左側面
				fRet = JgMath.CulcOffsetPointLine(p1x, p1y, chkp1x, chkp1y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2,
											ref chkarc_left_p1x, ref chkarc_left_p1y, ref chkarc_left_p2x, ref chkarc_left_p2y);
				// 右側面
				fRet = JgMath.CulcOffsetPointLine(p1x, p1y, chkp1x, chkp1y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2,
											ref chkarc_right_p1x, ref chkarc_right_p1y, ref chkarc_right_p2x, ref chkarc_right_p2y);
				//check用検査対象図形のオフセット(A)
				fRet = JgMath.CulcOffsetPointLine(chkarc_left_p1x, chkarc_left_p1y, chkarc_right_p1x, chkarc_right_p1y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2,
											ref l_p1x, ref l_p1y, ref l_p2x, ref l_p2y);
				chkarc_left_p1x = l_p1x;
				chkarc_left_p1y = l_p1y;
				chkarc_right_p1x = l_p2x;
				chkarc_right_p1y = l_p2y;
				fRet = JgMath.CulcOffsetPointLine(chkarc_left_p2x, chkarc_left_p2y, chkarc_right_p2x, chkarc_right_p2y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2,
											ref l_p1x, ref l_p1y, ref l_p2x, ref l_p2y);
				chkarc_left_p2x = l_p1x;
				chkarc_left_p2y = l_p1y;
				chkarc_right_p2x = l_p2x;
				chkarc_right_p2y = l_p2y;

				// 着眼図形を同じ角度で回転させる
				JgMath.CulcRotateCoordinate(radian, p1x, p1y, targetshape.Pt1.X, targetshape.Pt1.Y, ref line_p1x, ref line_p1y);
				JgMath.CulcRotateCoordinate(radian, p1x, p1y, targetshape.Pt2.X, targetshape.Pt2.Y, ref line_p2x, ref line_p2y);

				// 範囲に含まれていれば描画V or 箇所
				if (true == JgMath.RectContainsLine(chkarc_left_p1x, chkarc_left_p1y, chkarc_right_p2x, chkarc_right_p2y, line_p1x, line_p1y, line_p2x, line_p2y))
				{
					return true;
				}

			}
			return false;
		}
		// ----------------------------------------------------
		/// <summary>
		/// 弧状＆線干渉チェック、パスグループ含む
		/// </summary>
		/// <param name="chkshape"></param>
		/// <param name="targetshape"></param>
		/// <returns></returns>
		// ----------------------------------------------------
		private bool WarningOffsetArcAndLinePathGrp(JgShape chkshape, JgShape targetshape)
		// ----------------------------------------------------
		{
			// Tests the checking arc's tool path against the target line's tool path. Two arcs
			// offset half the tool size to the left and right share the arc's centre and bound the
			// band. The target line interferes if it crosses the start edge, the end edge, or
			// either offset arc within that arc's sweep.
			double cntx = 0.0f;
			double cnty = 0.0f;
			double l_left_p1x = 0.0f;
			double l_left_p1y = 0.0f;
			double l_left_p2x = 0.0f;
			double l_left_p2y = 0.0f;
			double l_left_p3x = 0.0f;
			double l_left_p3y = 0.0f;
			double l_right_p1x = 0.0f;
			double l_right_p1y = 0.0f;
			double l_right_p2x = 0.0f;
			double l_right_p2y = 0.0f;
			double l_right_p3x = 0.0f;
			double l_right_p3y = 0.0f;
			double arcr = 0.0f;
			double arcr_right = 0.0f;

			double crosp1_x = 0.0f;
			double crosp1_y = 0.0f;
			double crosp2_x = 0.0f;
			double crosp2_y = 0.0f;
			bool fRet = false;

			fRet = JgMath.CenterFrom3pt(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, ref cntx, ref cnty);
			fRet = JgMath.CulcOffsetPointArc(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2,
									ref l_left_p1x, ref l_left_p1y, ref l_left_p2x, ref l_left_p2y, ref l_left_p3x, ref l_left_p3y
										);
			fRet = JgMath.CulcOffsetPointArc(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2,
									ref l_right_p1x, ref l_right_p1y, ref l_right_p2x, ref l_right_p2y, ref l_right_p3x, ref l_right_p3y
										);
			// These are the radii of the two offset arcs, measured from the shared centre to each
			// arc's start point.
			arcr = JgMath.CulcDist(cntx, cnty, l_left_p1x, l_left_p1y, true);
			arcr_right = JgMath.CulcDist(cntx, cnty, l_right_p1x, l_right_p1y, true);

			// The edges that join the two start points and the two end points close the band; a
			// target crossing either edge is reported at once.
			fRet = JgMath.IsCrossLines(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, l_left_p1x, l_left_p1y, l_right_p1x, l_right_p1y);
			if (fRet) return true;
			fRet = JgMath.IsCrossLines(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, l_left_p2x, l_left_p2y, l_right_p2x, l_right_p2y);
			if (fRet) return true;
			double fstartAngle = 0.0f;
			double fmiddleAngle = 0.0f;
			double fendAngle = 0.0f;
			bool fIsClockWise = false;
			// The angles are in degrees after AngleCnv. Start, end and middle together give the
			// arc's direction, which CheckAngleLineAndArc receives along with the start and end
			// angles.
			AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cntx, cnty, l_left_p1x, l_left_p1y)), out fstartAngle);
			AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cntx, cnty, l_left_p2x, l_left_p2y)), out fendAngle);
			AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cntx, cnty, l_left_p3x, l_left_p3y)), out fmiddleAngle);
			fIsClockWise = GetClockWise(fstartAngle, fendAngle, fmiddleAngle);
			// The crossings are those of the whole circle and the whole line. Each one counts only
			// if it lies on the target segment and within the left arc's sweep.
			fRet = JgMath.CulcCrossPointLineAndArc(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, cntx, cnty, arcr,
										ref crosp1_x, ref crosp1_y, ref crosp2_x, ref crosp2_y);
			if (fRet)
			{
				// targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y　～　targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y　座標上の点が交点か？
				if (WarningChkIsCrossLines(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, crosp1_x, crosp1_y))
				{
					fRet = CheckAngleLineAndArc(cntx, cnty, crosp1_x, crosp1_y, fstartAngle, fendAngle, fIsClockWise);
					if (fRet)
					{
						return true;
					}
				}
				if (WarningChkIsCrossLines(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, crosp2_x, crosp2_y))
				{
					fRet = CheckAngleLineAndArc(cntx, cnty, crosp2_x, crosp2_y, fstartAngle, fendAngle, fIsClockWise);
					if (fRet)
					{
						return true;
					}
				}
			}

			// The angle variables are reused for the right offset arc, which is then tested the
			// same way with its own radius.
			AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cntx, cnty, l_right_p1x, l_right_p1y)), out fstartAngle);
			AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cntx, cnty, l_right_p2x, l_right_p2y)), out fendAngle);
			AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cntx, cnty, l_right_p3x, l_right_p3y)), out fmiddleAngle);
			fIsClockWise = GetClockWise(fstartAngle, fendAngle, fmiddleAngle);
			fRet = JgMath.CulcCrossPointLineAndArc(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, cntx, cnty, arcr_right, ref crosp1_x, ref crosp1_y, ref crosp2_x, ref crosp2_y);
			if (fRet)
			{
				// targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y　～　targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y　座標上の点が交点か？
				if (WarningChkIsCrossLines(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, crosp1_x, crosp1_y))
				{
					fRet = CheckAngleLineAndArc(cntx, cnty, crosp1_x, crosp1_y, fstartAngle, fendAngle, fIsClockWise);
					if (fRet)
					{
						return true;
					}
				}
				if (WarningChkIsCrossLines(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, crosp2_x, crosp2_y))
				{
					fRet = CheckAngleLineAndArc(cntx, cnty, crosp2_x, crosp2_y, fstartAngle, fendAngle, fIsClockWise);
					if (fRet)
					{
						return true;
					}
				}
			}
			return false;
		}

		// ----------------------------------------------------
		/// <summary>
		/// 線分同士の干渉チェック
		/// </summary>
		/// <returns>true when segment a1-a2 and segment b1-b2 cross, touch or overlap</returns>
		// ----------------------------------------------------
		internal static bool WarningChkRectContainsLine(double a1x, double a1y, double a2x, double a2y, double b1x, double b1y, double b2x, double b2y)
		// ----------------------------------------------------
		{
			// IsCrossLines misses parallel segments, so overlapping ones are caught by an end point
			// lying on the other segment.
			return JgMath.IsCrossLines(a1x, a1y, a2x, a2y, b1x, b1y, b2x, b2y)
				|| WarningChkIsCrossLines(a1x, a1y, a2x, a2y, b1x, b1y) || WarningChkIsCrossLines(a1x, a1y, a2x, a2y, b2x, b2y)
				|| WarningChkIsCrossLines(b1x, b1y, b2x, b2y, a1x, a1y) || WarningChkIsCrossLines(b1x, b1y, b2x, b2y, a2x, a2y);
		}

		// ----------------------------------------------------
		/// <summary>
		/// 線分のオフセット幅と円の干渉チェック
		/// </summary>
		/// <returns>true when the circle (cx, cy, r) passes within half the tool size of segment x1-x2</returns>
		// ----------------------------------------------------
		internal static bool WarningChkRectContainsEllipse(double x1, double y1, double x2, double y2, double cx, double cy, double r)
		// ----------------------------------------------------
		{
			double half = ProjectMng.ToolSize / 2;
			double dx = x2 - x1;
			double dy = y2 - y1;
			// A zero-length segment gives t = 0, so the test treats it as the single point x1, y1.
			double lengthSquared = dx * dx + dy * dy;
			// The point of the segment nearest the centre: the foot of the perpendicular, held
			// between the two ends.
			double t = (lengthSquared > 0) ? Math.Max(0, Math.Min(1, ((cx - x1) * dx + (cy - y1) * dy) / lengthSquared)) : 0;
			// Example: segment (0,0)-(10,0), centre (5,20), r 18, ToolSize 4. Then t = 50/100 =
			// 0.5, nearest = 20 ≤ 20 and farthest ≈ 20.6 ≥ 16, so the result is true. With r 17,
			// 20 > 19 and the result is false.
			double nearest = JgMath.CulcDist(cx, cy, x1 + t * dx, y1 + t * dy, false);
			double farthest = Math.Max(JgMath.CulcDist(cx, cy, x1, y1, false), JgMath.CulcDist(cx, cy, x2, y2, false));
			// The segment's distances from the centre run from nearest to farthest, so the band
			// meets the circle line when one of them is within half the tool size of r. A segment
			// deep inside a large circle stays clear of it.
			return nearest <= r + half && farthest >= r - half;
		}

		// ----------------------------------------------------
		/// <summary>
		/// オフセット幅の矩形と円弧の干渉チェック
		/// </summary>
		/// <returns>true when the arc a1 (start), a2 (end), a3 (middle) around (cx, cy) meets the
		/// rectangle whose long sides are l1-l2 and r1-r2, l1 and r1 being the start corners</returns>
		// ----------------------------------------------------
		internal static bool WarningChkRectContainsArc(double l1x, double l1y, double l2x, double l2y, double r1x, double r1y, double r2x, double r2y,
			double cx, double cy, double a1x, double a1y, double a2x, double a2y, double a3x, double a3y)
		// ----------------------------------------------------
		{
			// The radius is taken from the start point alone, so all three arc points are expected
			// to lie on one circle around (cx, cy).
			double radius = JgMath.CulcDist(cx, cy, a1x, a1y, false);
			double degStart = AngleAroundCenter(cx, cy, a1x, a1y);
			double degEnd = AngleAroundCenter(cx, cy, a2x, a2y);
			bool isClockWise = GetClockWise(degStart, degEnd, AngleAroundCenter(cx, cy, a3x, a3y));
			// The two long sides, then the start and the end side.
			double[] sides = { l1x, l1y, l2x, l2y, r1x, r1y, r2x, r2y, l1x, l1y, r1x, r1y, l2x, l2y, r2x, r2y };
			// Each side takes four numbers, start X, start Y, end X and end Y, read as sides[i]
			// through sides[i+3].
			for (int i = 0; i < sides.Length; i += 4)
			{
				double x1 = 0, y1 = 0, x2 = 0, y2 = 0;
				// The crossings are those of the whole circle and the whole line, so each counts only
				// on the side and on the arc's sweep.
				if (!JgMath.CulcCrossPointLineAndArc(sides[i], sides[i + 1], sides[i + 2], sides[i + 3], cx, cy, radius, ref x1, ref y1, ref x2, ref y2)) continue;
				if (WarningChkIsCrossLines(sides[i], sides[i + 1], sides[i + 2], sides[i + 3], x1, y1) && CheckAngleLineAndArc(cx, cy, x1, y1, degStart, degEnd, isClockWise)) return true;
				if (WarningChkIsCrossLines(sides[i], sides[i + 1], sides[i + 2], sides[i + 3], x2, y2) && CheckAngleLineAndArc(cx, cy, x2, y2, degStart, degEnd, isClockWise)) return true;
			}
			// An arc that crosses no side lies wholly inside or wholly outside; its start tells which.
			double ux = l2x - l1x, uy = l2y - l1y, vx = r1x - l1x, vy = r1y - l1y;
			// u runs along the left long side and v across to r1. The start is inside when both
			// projections fall between 0 and the squared side lengths, which holds for a rectangle
			// whose u and v are perpendicular. Example: l1 (0,0), l2 (10,0), r1 (0,4), start
			// (3,2): along is 30 ≤ 100 and across is 8 ≤ 16, so the start is inside.
			double along = (a1x - l1x) * ux + (a1y - l1y) * uy;
			double across = (a1x - l1x) * vx + (a1y - l1y) * vy;
			return 0 <= along && along <= ux * ux + uy * uy && 0 <= across && across <= vx * vx + vy * vy;
		}
	}
}
