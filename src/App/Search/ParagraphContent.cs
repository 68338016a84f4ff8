/*
 * Turns one Word paragraph, read through the Open XML SDK, into formatted text runs, equation
 * markers and embedded images, plus the numbering format and indent of its list level. The
 * constructor fills all of this at once. SetLabel can then compute a label for a given position,
 * and ToHtml, ToPlainText and SaveImages emit the result. Each image is keyed by a random code,
 * and ToHtml writes placeholders from the same key and FileExtension2 that SaveImages uses as file
 * names, so the HTML and the saved files only match when both come from one instance.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using DocumentFormat.OpenXml.Wordprocessing;

using DocumentFormat.OpenXml.Math;

using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;

using Run = DocumentFormat.OpenXml.Wordprocessing.Run;

using Text = DocumentFormat.OpenXml.Wordprocessing.Text;

using RunProperties = DocumentFormat.OpenXml.Wordprocessing.RunProperties;

using OfficeMath = DocumentFormat.OpenXml.Math.OfficeMath;

using DocumentFormat.OpenXml;

using DocumentFormat.OpenXml.Packaging;

using System.IO;

using System.Drawing;

using Localization;

using Dml = DocumentFormat.OpenXml.Drawing;



namespace App.Search

{

    class ParagraphContent

    {

        /// <summary>
        /// These are Word's list number format names. The Is...Format checks match NumberFormat2
        /// against these spellings by prefix or suffix, ignoring case.
        /// </summary>
        public const string DecimalFormatName = "Decimal";

        public const string UpperLetterFormatName = "UpperLetter";

        public const string LowerLetterFormatName = "LowerLetter";

        public const string LowerRomanFormatName = "LowerRoman";

        public const string UpperRomanFormatName = "UpperRoman";



        /// <summary>
        /// Holds the text runs in document order, followed by every equation of the paragraph,
        /// because SetOfficeMath runs after SetItems.
        /// </summary>
        public List<FormattedRun> Items2 { get; set; } = new List<FormattedRun>();



        /// <summary>
        /// Left indentation as stored in the file, in twentieths of a point, so 720 means half an
        /// inch.
        /// </summary>
        public int IndentLevel2 { get; set; } = 0;

        /// <summary>
        /// Stays empty unless the paragraph belongs to a numbered list whose level is found.
        /// </summary>
        public string NumberFormat2 { get; set; } = "";

        public int NumberingLevel2 { get; set; } = 0;

        /// <summary>
        /// Only SetLabel fills this; the constructor leaves it empty.
        /// </summary>
        public string LevelText2 { get; set; } = "";



        /// <summary>
        /// Keys are random codes, not relationship ids, so a picture used twice in a paragraph is
        /// loaded and stored twice.
        /// </summary>
        public Dictionary<string, Image> Images2 { get; set; } = new Dictionary<string, Image>();

        /// <summary>
        /// Appended to every key, both in saved file names and in ToHtml placeholders.
        /// </summary>
        public string FileExtension2 { get; set; } = StringTable.CachedText141();



        /// <summary>
        /// SetItems replaces Items2 with a new list, so it has to run before SetOfficeMath, whose
        /// equations would otherwise be thrown away.
        /// </summary>
        public ParagraphContent(Document doc, Paragraph para)

        {

            this.SetItems(para);

            this.SetOfficeMath(para);



            this.SetImages(doc, para);

            this.SetNumberingID(doc, para);

        }



        public bool HasItems()

        {

            return this.Items2.Count > 0;

        }



        public bool HasImages()

        {

            return this.Images2.Count > 0;

        }



        public bool IsNoFormat()

        {

            // True only for the decimal format, compared ignoring case; an empty format gives
            // false.
            return "Decimal".Equals(this.NumberFormat2, StringComparison.OrdinalIgnoreCase);

        }



        public bool IsLetterFormat()

        {

            // Matches both UpperLetter and LowerLetter.
            return (!string.IsNullOrEmpty(this.NumberFormat2) && this.NumberFormat2.ToLower().EndsWith("letter"));

        }



        public bool IsRomanFormat()

        {

            // Matches both UpperRoman and LowerRoman.
            return (!string.IsNullOrEmpty(this.NumberFormat2) && this.NumberFormat2.ToLower().EndsWith("roman"));

        }



        /// <summary>
        /// Matches both UpperLetter and UpperRoman, so their labels come out in upper case.
        /// </summary>
        public bool IsUpperFormat()

        {

            return (!string.IsNullOrEmpty(this.NumberFormat2) && this.NumberFormat2.ToLower().StartsWith("upper"));

        }



        public bool HasNumberFormat()

        {

            return !string.IsNullOrEmpty(this.NumberFormat2);

        }



        /// <summary>
        /// i is a zero-based position. The label starts as the Unicode character 49 + i, one
        /// character per position, so i = 2 gives "3". Letter formats switch to 65 + i or 97 + i,
        /// so i = 2 gives "C" or "c". Roman formats pass i + 1 to Common.ToRoman and force its case
        /// to match the format.
        /// </summary>
        public void SetLabel(int i)

        {

            int i49 = 49;

            this.LevelText2 = char.ConvertFromUtf32(i49 + i);



            if (this.IsLetterFormat())

            {

                int i65 = (this.IsUpperFormat()) ? 65 : 97;

                this.LevelText2 = char.ConvertFromUtf32(i65 + i);

            }

            else if (this.IsRomanFormat())

            {

                string roman = Common.ToRoman(i + 1);

                this.LevelText2 = (this.IsUpperFormat()) ? roman.ToUpper() : roman.ToLower();

            }

        }



        public bool IsEmpty()

        {

            // Equations count as items, so a paragraph holding only an equation is not empty.
            return (!this.HasImages() && !this.HasItems());

        }



        /// <summary>
        /// Each image is written into folderPath as its key plus FileExtension2, the same name that
        /// ToHtml refers to.
        /// </summary>
        public void SaveImages(string folderPath)

        {

            foreach (var Key in this.Images2.Keys)

            {

                Image image = this.Images2[Key];

                string filePath = Path.Combine(folderPath, Key + this.FileExtension2);



                image.Save(filePath);

            }

        }



        /// <summary>
        /// Only roman formats get their label in front, so LevelText2 "iv" puts "iv." before the
        /// runs; letter and decimal labels are not written here. After all the text, each image
        /// adds a placeholder of its key and extension inside "[${" and "}]".
        /// </summary>
        public string ToHtml()

        {

            string html = "";



            if (this.IsRomanFormat())

            {

                html += this.LevelText2 + ".";

            }



            foreach (FormattedRun htmlSegment in this.Items2)

            {

                html += htmlSegment.ToFormattedText();

            }



            foreach (string key in this.Images2.Keys)

            {

                html += "[${" + key + this.FileExtension2 + "}]";

            }



            return html;

        }



        /// <summary>
        /// Joins the raw run text with no label, formatting or image placeholders. Equations still
        /// appear in their "[$...$]" wrapping.
        /// </summary>
        public string ToPlainText()

        {

            string html = "";

            foreach (FormattedRun htmlSegment in this.Items2)

            {

                html += htmlSegment.Text;

            }



            return html;

        }



        private void SetImages(Document doc, Paragraph para)

        {

            // A paragraph with no Drawing element holds no pictures, so the lookups below are
            // skipped.
            if (para.Descendants<Drawing>().Count() == 0)

            {

                return;

            }



            MainDocumentPart mainDocumentPart = doc.MainDocumentPart;

            // For each DrawingML graphic, the chain takes its first GraphicData, that element's
            // first child as the picture, and the first Blip inside it. Id is the blip's
            // relationship id, read from the embed attribute in the relationships namespace.
            foreach (var graphic in para.Descendants<Dml.Graphic>().Select((graphicItem) => new

            {

                graphic = graphicItem,

                graphicData = graphicItem.Descendants<Dml.GraphicData>().FirstOrDefault()

            })

                                .Select((obj) => new

                                {

                                    obj.graphic,

                                    obj.graphicData,

                                    pic = obj.graphicData.ElementAt(0)

                                })

                                .Select((obj) => new

                                {

                                    obj.graphic,

                                    obj.graphicData,

                                    obj.pic,

                                    picChild = obj.pic.FirstOrDefault()?.FirstOrDefault()

                                })

                                .Select((obj) => new

                                {

                                    obj.graphic,

                                    obj.graphicData,

                                    obj.pic,

                                    obj.picChild,

                                    blip = obj.pic.Descendants<Dml.Blip>().FirstOrDefault()

                                })

                                // Charts, shapes and linked pictures hold no embedded picture.
                                .Where((obj) => obj.blip?.Embed != null)

                                .Select((obj) => new

                                {

                                    obj.graphic,

                                    obj.graphicData,

                                    obj.pic,

                                    obj.blip,

                                    Id = obj.blip.GetAttribute("embed", "http://schemas.openxmlformats.org/officeDocument/2006/relationships").Value

                                })

                )

            {

                string imageId = graphic.Id;

                // The relationship id resolves to the image part inside the main document part.
                using (Stream stream = mainDocumentPart.GetPartById(imageId).GetStream())

                {

                    // GDI+ reads an image's stream for as long as the image lives, and this one is
                    // closed with the package, so the image gets a copy of its own that stays open.
                    MemoryStream copy = new MemoryStream();

                    stream.CopyTo(copy);

                    copy.Position = 0;

                    Image image = Image.FromStream(copy);

                    // Every image gets a new random key; should two codes coincide, the later
                    // image replaces the earlier one.
                    this.Images2[Common.GetRandomCode(8)] = image;

                }

            }

        }



        private void SetItems(Paragraph para)

        {

            // Starts a fresh list, discarding anything already in Items2.
            this.Items2 = new List<FormattedRun>();

            // Descendants also yields runs nested inside hyperlinks and other wrapper elements, in
            // document order.
            foreach (Run r in para.Descendants<Run>())

            {

                FormattedRun data = new FormattedRun();

                // Only the first Text child is read, so a run without one, such as a break or a
                // picture, is skipped below.
                data.Text = r.GetFirstChild<Text>()?.Text;



                if (data.Text != null)

                {

                    if (r.GetFirstChild<RunProperties>() != null)

                    {

                        // Each flag is set by the element's presence alone; its value attribute is
                        // not read.
                        data.IsBold = (r.GetFirstChild<RunProperties>().Bold != null);

                        data.IsItalic = (r.GetFirstChild<RunProperties>().Italic != null);

                        data.IsUnderlined = (r.GetFirstChild<RunProperties>().Underline != null);

                        data.IsStrikethrough = (r.GetFirstChild<RunProperties>().Strike != null);



                        if (r.GetFirstChild<RunProperties>().GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.Color>() != null)

                        {

                            // The colour's hex value gets a "#" prefix, so "FF0000" becomes
                            // "#FF0000".
                            data.PrimaryFont = "#" + r.GetFirstChild<RunProperties>().GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.Color>().Val.Value;

                        }



                        if (r.GetFirstChild<RunProperties>().GetFirstChild<Shading>() != null)

                        {

                            // The shading fill becomes SecondaryFont in the same way.
                            data.SecondaryFont = "#" + r.GetFirstChild<RunProperties>().GetFirstChild<Shading>().Fill.Value;

                        }



                        if (r.GetFirstChild<RunProperties>().GetFirstChild<VerticalTextAlignment>() != null)

                        {

                            // Superscript maps to HasOverbar and subscript to HasUnderbar; any
                            // other position leaves both false.
                            data.HasOverbar = (r.GetFirstChild<RunProperties>().GetFirstChild<VerticalTextAlignment>().Val == VerticalPositionValues.Superscript);

                            data.HasUnderbar = (r.GetFirstChild<RunProperties>().GetFirstChild<VerticalTextAlignment>().Val == VerticalPositionValues.Subscript);

                        }

                    }



                    this.Items2.Add(data);

                }

            }

        }



        private void SetOfficeMath(Paragraph para)

        {

            MathTextConverter mathTextConverter = new MathTextConverter();

            foreach (OfficeMath officeMath in para.Descendants<OfficeMath>())

            {

                FormattedRun data = mathTextConverter.ConvertMath(officeMath);

                // Empty conversions are dropped. The rest are wrapped, so a converted "x" becomes
                // "[$x$]".
                if (data.Text != null && data.Text.Length > 0)

                {

                    data.Text = "[$" + data.Text + "$]";

                    this.Items2.Add(data);

                }

            }

        }



        private void SetNumberingID(Document doc, Paragraph para)

        {

            // The paragraph's own left indent is kept unless a numbering level supplies one below.
            if (para?.ParagraphProperties?.Indentation?.Left != null)

            {

                // Left is held as text, and Convert.ToInt32 turns "720" into 720.
                this.IndentLevel2 = Convert.ToInt32(para.ParagraphProperties.Indentation.Left.Value);

            }



            if (para?.ParagraphProperties?.GetFirstChild<NumberingProperties>() != null)

            {

                NumberingProperties numPr = para.ParagraphProperties.GetFirstChild<NumberingProperties>();



                // numId picks a num entry in the numbering part, and ilvl picks the level within
                // that entry's abstract definition.
                int numId = (int)numPr.NumberingId.Val;

                int iLvl = (int)numPr.NumberingLevelReference.Val;



                DocumentFormat.OpenXml.Packaging.NumberingDefinitionsPart numberingPart = doc.MainDocumentPart.NumberingDefinitionsPart;

                if (numberingPart != null)

                {

                    // Finds the num elements whose id attribute, in the
                    // DocumentReader.XmlNamespace namespace, equals numId. The element and
                    // attribute names come from StringTable.
                    IEnumerable<OpenXmlElement> numDatas = numberingPart.Numbering.Elements().Where((element) =>

                        element.LocalName.Equals(StringTable.NumberElementName())

                        && element.GetAttribute(StringTable.NumberIdAttributeName(), DocumentReader.XmlNamespace.ToString()).Value.Equals(numId.ToString()));



                    // An unknown numId leaves NumberFormat2 empty and keeps the paragraph's own
                    // indent.
                    if (numDatas.Count() == 0)

                    {

                        return;

                    }



                    // The val attribute of the num element's first child is taken as its abstract
                    // numbering id.
                    int abstractNumID = Convert.ToInt32(numDatas.ElementAt(0).FirstChild.GetAttribute("val", DocumentReader.XmlNamespace.ToString()).Value);



                    DocumentFormat.OpenXml.Wordprocessing.AbstractNum abstractNum = numberingPart.Numbering.Descendants<AbstractNum>().FirstOrDefault((item) => item.AbstractNumberId.Value == abstractNumID);

                    if (abstractNum == null)

                    {

                        return;

                    }



                    // Level indexes start at 0 for the outermost level, so ilvl 1 selects the
                    // second level's format and indent.
                    Level level = abstractNum.Descendants<Level>().FirstOrDefault((item) => item.LevelIndex.Value == iLvl);

                    NumberingFormat numberingFormat = level.GetFirstChild<NumberingFormat>();

                    LevelText levelText = level.GetFirstChild<LevelText>();



                    int paraInLeft = Convert.ToInt32(level.PreviousParagraphProperties.Indentation.Left.Value);



                    // The level's own left indentation replaces the value read from the paragraph.
                    this.IndentLevel2 = paraInLeft;

                    // Stores the format's name, whose case the Is...Format checks ignore, for
                    // those checks and for SetLabel to read.
                    this.NumberFormat2 = numberingFormat.Val.Value.ToString();

                }

            }

        }

    }

}
