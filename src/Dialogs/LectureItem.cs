/*
 * Models one lecture entry of a course topic: its name, folder, kind, descriptive fields, file and
 * test attributes, attachments and flashcard answers. Each item is built with its owning topic,
 * and its position, content directory, attachment copying and removal all go through that topic.
 * LoadFile or FromDictionary fill the file attribute. Text content is read from the content
 * directory on first use, kept in memory, and written back to disk only when ToStorageDictionary
 * or ToDictionary runs. The kind string decides which of the test, file and flashcard branches
 * apply in completeness checks, serialization and sort rank.
 */
using App.Search;
using Expressions;
using Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
namespace Dialogs
{
	/// <summary>
	/// Ordering through CompareTo applies only within one folder; see GetSortRank for the ranks.
	/// </summary>
	class LectureItem : IComparable<LectureItem>
	{
		public const string TypeTest = "TEST";
		public const string TypeFile = "FILE";
		public const string TypeFlashcard = "FLASHCARD";

		/// <summary>
		/// Display title. LoadFile sets it to the file name without extension, and GetKey prefers
		/// it over every other identifier when it is non-empty.
		/// </summary>
		public string Title = StringTable.CachedText54();

		private string name = StringTable.CachedText54(); //lesson

		private string folder = StringTable.CachedText54();

		private string kind = StringTable.CachedText54();//type

		private string description = StringTable.CachedText54();//desc

		private string tags = StringTable.CachedText54();//keyword

		private Content.LectureFileAttribute file = new Content.LectureFileAttribute();

		private Content.LectureTestAttribute test = new Content.LectureTestAttribute();

		private string virtualTutorRole = StringTable.CachedText54();

		public List<string> Attachments = new List<string>();

		/// <summary>
		/// Owning topic, set once in the constructor. The index, path, content-directory and
		/// removal methods dereference it.
		/// </summary>
		private CourseTopic module;

		/// <summary>
		/// Flashcard answers, checked by IsComplete and IsAnswerBlank.
		/// </summary>
		private List<string> answers = new List<string>();//correct answers

		public string GetName()
		{
			return name;
		}

		public void SetName(string value)
		{
			name = value;
		}

		public string GetFolder()
		{
			return folder;
		}

		public void SetFolder(string value)
		{
			folder = value;
		}

		public string GetKind()
		{
			return kind;
		}

		public void SetKind(string value)
		{
			kind = value;
		}

		public string GetDescription()
		{
			return description;
		}

		public void SetDescription(string value)
		{
			description = value;
		}

		public string GetTags()
		{
			return tags;
		}

		public void SetTags(string value)
		{
			tags = value;
		}

		public Content.LectureFileAttribute GetFile()
		{
			return file;
		}

		public void SetFile(Content.LectureFileAttribute value)
		{
			file = value;
		}

		public Content.LectureTestAttribute GetTest()
		{
			return test;
		}

		public void SetTest(Content.LectureTestAttribute value)
		{
			test = value;
		}

		public string GetVirtualTutorRole()
		{
			return virtualTutorRole;
		}

		public void SetVirtualTutorRole(string value)
		{
			virtualTutorRole = value;
		}

		/// <summary>
		/// Set once textContent holds the file text or an edited value. LoadFile clears it so the
		/// next read goes to the new file, and the dictionary methods write textContent back to
		/// disk only while it is set.
		/// </summary>
		private bool textLoaded;

		private string textContent = StringTable.CachedText54();

		public List<string> GetAnswers()
		{
			return answers;
		}

		public void SetAnswers(List<string> value)
		{
			answers = value;
		}

		public LectureItem(string lectureName, string folderName, string kindName, CourseTopic owner)
		{
			SetName(lectureName);
			SetFolder(folderName);
			SetKind(kindName);
			module = owner;
		}

		public CourseTopic GetSection()
		{
			return module;
		}

		/// <summary>
		/// Zero-based position, found by searching the owner's lecture list; -1 if the item is not
		/// in it, which makes GetPosition return 0.
		/// </summary>
		public int GetIndex()
		{
			return module.Lectures.IndexOf(this);
		}

		public int GetPosition()
		{
			return GetIndex() + 1;
		}

		public string GetRelativePath()
		{
			return GetFolder() + StringTable.CachedText261() + GetName();
		}

		/// <summary>
		/// Empty segments are dropped, so an empty folder yields only the name and no leading empty
		/// part.
		/// </summary>
		public List<string> GetPathParts()
		{
			return GetRelativePath().Split(new string[1] { StringTable.CachedText261() }, StringSplitOptions.RemoveEmptyEntries).ToList();
		}

		public void LoadFile(string path)
		{
			// A non-link path is copied into the topic's content directory under a new
			// 10-character random name plus the original extension lowercased, so Notes.PDF is
			// stored under a random name ending in .pdf. The attribute is then built from that
			// copied path.
			if (!path.EndsWith(StringTable.LinkFileExtension()))
			{
				string fileName = QuizHelpers.RandomString(10) + Path.GetExtension(path).ToLower();
				module.TryCopyAttachment(path, fileName);
				string source = Path.Combine(module.GetContentDirectory(), fileName);
				SetFile(new Content.LectureFileAttribute(source));
			}
			else
			{
				// A link file is decrypted with the default key and deserialized as a file
				// attribute, and its Source is then overwritten with the link marker value.
				string json = CryptoHelper.Decrypt(File.ReadAllText(path), QuizKeys.ComputeDefaultKey());
				SetFile(Newtonsoft.Json.JsonConvert.DeserializeObject<Content.LectureFileAttribute>(json));
				GetFile().Source = StringTable.LinkSourceValue();
			}
			// Existing tags and the file's keywords are split on the separator pattern, merged
			// with duplicates removed in first-seen order, and rejoined. For example, tags a and b
			// plus keywords b and c give a, b, c.
			if (!string.IsNullOrEmpty(GetFile().Keywords))
			{
				Regex separator = new Regex(StringTable.KeywordSeparatorPattern());
				List<string> words = separator.Split(GetTags()).ToList();
				words.AddRange(separator.Split(GetFile().Keywords));
				words = words.Distinct().ToList();
				SetTags(string.Join(StringTable.CachedText367(), words));
			}
			Title = Path.GetFileNameWithoutExtension(GetFile().Filename);
			// Drops any cached text so it is reloaded from the new file.
			textLoaded = false;
		}

		public void ReplaceFile(string path)
		{
			// The old path must be captured before LoadFile replaces the file attribute, because
			// GetFilePath is derived from that attribute.
			string oldPath = GetFilePath();
			LoadFile(path);
			// Any exception from the delete is discarded, so the item stays on the new file even
			// if the old one remains on disk.
			try
			{
				File.Delete(oldPath);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Replaces any existing test attribute with a fresh one, so earlier test settings are
		/// discarded.
		/// </summary>
		public void InitTest(string subject, string season)
		{
			SetTest(new Content.LectureTestAttribute());
			GetTest().Subject = subject;
			GetTest().Season = season;
		}

		public bool IsTest()
		{
			return GetKind().Equals(StringTable.mla(), StringComparison.OrdinalIgnoreCase);
		}

		public bool IsFile()
		{
			return GetKind().Equals(StringTable.mlb(), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Only file-kind items can report a local file; every other kind returns false, whatever
		/// its file attribute holds.
		/// </summary>
		public bool HasLocalFile()
		{
			if (IsFile())
			{
				return GetFile().IsLocalSource();
			}
			return false;
		}

		public bool IsFlashcard()
		{
			return GetKind().Equals(StringTable.mlc(), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Deletes the local file first, then detaches the item from its owner and has the owner
		/// clamp its selected index after the removal.
		/// </summary>
		public void Remove()
		{
			if (HasLocalFile())
			{
				File.Delete(GetFilePath());
			}
			module.RemoveLecture(this);
			module.ClampSelectedIndex();
		}

		/// <summary>
		/// Matches the item's own path case-insensitively, or any folder path that is a prefix
		/// followed by the separator. A folder named A therefore covers A plus separator plus
		/// anything, but not a sibling folder named AB.
		/// </summary>
		public bool BelongsTo(string path)
		{
			if (path.Equals(GetRelativePath(), StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			return GetRelativePath().StartsWith(path + StringTable.CachedText261());
		}

		/// <summary>
		/// Rewrites the folder with MathOperation.ReplaceOnce, using the old and new values; the
		/// name is left unchanged.
		/// </summary>
		public void ReplaceFolder(string oldValue, string newValue)
		{
			SetFolder(MathOperation.ReplaceOnce(GetFolder(), oldValue, newValue));
		}

		/// <summary>
		/// True when the owner no longer holds this item; otherwise the answer is whether the owner
		/// is orphaned.
		/// </summary>
		public bool CanDelete()
		{
			if (!module.ContainsLecture(this))
			{
				return true;
			}
			return module.IsOrphaned();
		}

		/// <summary>
		/// Unlike GetPathParts, the list starts with the owner's name.
		/// </summary>
		public List<string> GetPathSegments()
		{
			List<string> list = new List<string>
			{
				module.Name
			};
			list.AddRange(GetRelativePath().Split(new string[1]
			{
				StringTable.CachedText261()
			}, StringSplitOptions.RemoveEmptyEntries));
			return list;
		}

		/// <summary>
		/// Holds the same segments as GetPathSegments, joined into one string with the full-path
		/// separator in place of the relative one.
		/// </summary>
		public string GetFullPath()
		{
			string text = GetRelativePath();
			text = text.Replace(StringTable.CachedText261(), StringTable.FullPathSeparator());
			return module.Name + StringTable.FullPathSeparator() + text;
		}

		public bool IsFirst()
		{
			return GetIndex() == 0;
		}

		public bool IsLast()
		{
			return GetIndex() == module.LectureCount - 1;
		}

		/// <summary>
		/// Only the file-name part of the stored Filename is used, so any directory in it is
		/// ignored and the file is always looked up in the owner's content directory.
		/// </summary>
		public string GetFilePath()
		{
			return Path.Combine(module.GetContentDirectory(), Path.GetFileName(GetFile().Filename));
		}

		public string GetBackupFileName()
		{
			return Path.GetFileNameWithoutExtension(GetFile().Filename) + StringTable.BackupExtension();
		}

		/// <summary>
		/// Before building the dictionary, pending text edits are written to disk and FileSize is
		/// refreshed; non-text local files get only the size refresh. All eleven fields are
		/// written, whatever the kind.
		/// </summary>
		public Dictionary<string, object> ToStorageDictionary(bool flag = false)
		{
			if (HasLocalFile() && GetFile().IsText())
			{
				if (textLoaded)
				{
					File.WriteAllText(GetFilePath(), textContent);
					GetFile().FileSize = new FileInfo(GetFilePath()).Length;
				}
			}
			else if (HasLocalFile())
			{
				UpdateFileSize();
			}
			return new Dictionary<string, object>
			{
				{
					StringTable.KeyTitle(),
					Title
				},
				{
					StringTable.KeyName(),
					GetName()
				},
				{
					StringTable.KeyFolder(),
					GetFolder()
				},
				{
					StringTable.KeyKind(),
					GetKind()
				},
				{
					StringTable.KeyDescription(),
					GetDescription()
				},
				{
					StringTable.KeyTags(),
					GetTags()
				},
				{
					StringTable.KeyFile(),
					GetFile()
				},
				{
					StringTable.KeyTest(),
					GetTest()
				},
				{
					StringTable.KeyVirtualTutorRole(),
					GetVirtualTutorRole()
				},
				{
					StringTable.KeyAttachments(),
					Attachments
				},
				{
					StringTable.KeyAnswers(),
					GetAnswers()
				}
			};
		}

		/// <summary>
		/// Writes pending text and refreshes the size as ToStorageDictionary does. It always emits
		/// title, name, folder and kind, adds the file for file items, the test for tests, and
		/// attachments when the list is non-empty. Description, tags, tutor role and answers are
		/// left out.
		/// </summary>
		public Dictionary<string, object> ToDictionary()
		{
			if (HasLocalFile() && GetFile().IsText())
			{
				if (textLoaded)
				{
					File.WriteAllText(GetFilePath(), textContent);
					GetFile().FileSize = new FileInfo(GetFilePath()).Length;
				}
			}
			else if (HasLocalFile())
			{
				UpdateFileSize();
			}
			Dictionary<string, object> obj = new Dictionary<string, object>
			{
				[StringTable.KeyTitle()] = Title,
				[StringTable.KeyName()] = GetName(),
				[StringTable.KeyFolder()] = GetFolder(),
				[StringTable.KeyKind()] = GetKind()
			};
			if (IsFile() || HasLocalFile())
			{
				obj[StringTable.KeyFile()] = GetFile();
			}
			if (IsTest())
			{
				obj[StringTable.KeyTest()] = GetTest();
			}
			if (Attachments.Count > 0)
			{
				obj[StringTable.KeyAttachments()] = Attachments;
			}
			return obj;
		}

		/// <summary>
		/// Non-file and non-text items return an empty list. Otherwise each trimmed match of the
		/// pattern in the text is combined with the owner's attachment directory. Reading the text
		/// may load it from disk and fill the cache.
		/// </summary>
		public List<string> GetReferencedFiles()
		{
			List<string> list = new List<string>();
			if (!IsFile() || !GetFile().IsText())
			{
				return list;
			}
			string input = GetTextContent();
			MatchCollection x = QuizKeys.MissingImageExemptPattern.Matches(input);
			string directory = module.GetAttachmentDirectory();
			foreach (object item in x)
			{
				string text = ((Match)item).Value.Trim();
				string item2 = Path.Combine(directory, text);
				list.Add(item2);
			}
			return list;
		}

		/// <summary>
		/// Only keys that are present overwrite fields; name, folder and kind are not read here.
		/// The legacy description key is checked after the current one, so it wins when both are
		/// present. The method always returns true and ends with a size refresh, which reads the
		/// file on disk for local files.
		/// </summary>
		public bool FromDictionary(Dictionary<string, object> data)
		{
			if (data.ContainsKey(StringTable.KeyTitle()))
			{
				Title = data[StringTable.KeyTitle()].ToString();
			}
			if (data.ContainsKey(StringTable.KeyDescription()))
			{
				SetDescription(data[StringTable.KeyDescription()].ToString());
			}
			if (data.ContainsKey(StringTable.KeyLegacyDescription()))
			{
				SetDescription(data[StringTable.KeyLegacyDescription()].ToString());
			}
			if (data.ContainsKey(StringTable.KeyTags()))
			{
				SetTags(data[StringTable.KeyTags()].ToString());
			}
			if (data.ContainsKey(StringTable.KeyFile()))
			{
				SetFile(JsonHelper.GetValue<Content.LectureFileAttribute>(data, StringTable.KeyFile()));
			}
			if (data.ContainsKey(StringTable.KeyTest()))
			{
				SetTest(JsonHelper.GetValue<Content.LectureTestAttribute>(data, StringTable.KeyTest()));
			}
			if (data.ContainsKey(StringTable.KeyVirtualTutorRole()))
			{
				SetVirtualTutorRole(data[StringTable.KeyVirtualTutorRole()].ToString());
			}
			if (data.ContainsKey(StringTable.KeyAttachments()))
			{
				Attachments = JsonHelper.GetList<string>(data, StringTable.KeyAttachments());
			}
			if (data.ContainsKey(StringTable.KeyAnswers()))
			{
				SetAnswers(JsonHelper.GetList<string>(data, StringTable.KeyAnswers()));
			}
			UpdateFileSize();
			return true;
		}

		public void UpdateFileSize()
		{
			if (HasLocalFile())
			{
				GetFile().FileSize = new FileInfo(GetFilePath()).Length;
			}
		}

		/// <summary>
		/// Copies content fields but not the name, folder or title. File and test attributes are
		/// cloned, and a local file is copied into the target's owner under the cloned Filename
		/// value. Attachments replace the target's list, while answers are appended to the target's
		/// existing answers.
		/// </summary>
		public void CopyTo(LectureItem target)
		{
			target.SetKind(GetKind());
			target.SetDescription(GetDescription());
			target.SetTags(GetTags());
			target.SetFile(GetFile().Clone());
			target.SetTest(GetTest().Clone());
			target.SetVirtualTutorRole(GetVirtualTutorRole());
			if (HasLocalFile())
			{
				target.module.TryCopyAttachment(GetFilePath(), target.GetFile().Filename);
			}
			target.Attachments.Clear();
			target.Attachments.AddRange(Attachments);
			target.GetAnswers().AddRange(GetAnswers());
			target.UpdateFileSize();
		}

		/// <summary>
		/// Returns the cache when it is set. Otherwise a local text file is read once and cached,
		/// while every other item gets the default string without touching the cache.
		/// </summary>
		public string GetTextContent()
		{
			if (textLoaded)
			{
				return textContent;
			}
			if (!HasLocalFile() || !GetFile().IsText())
			{
				return StringTable.CachedText54();
			}
			textContent = File.ReadAllText(GetFilePath());
			textLoaded = true;
			return textContent;
		}

		/// <summary>
		/// Marks the cache as loaded, so the next dictionary serialization writes this value over
		/// the file.
		/// </summary>
		public void SetTextContent(string value)
		{
			textContent = value;
			textLoaded = true;
		}

		/// <summary>
		/// Only local files can be missing; links and non-file kinds report false.
		/// </summary>
		public bool IsMissingFile()
		{
			if (!HasLocalFile())
			{
				return false;
			}
			return !File.Exists(GetFilePath());
		}

		/// <summary>
		/// Checks the item against the course checklist. String checks trim first, so
		/// whitespace-only values count as empty.
		/// </summary>
		public bool IsComplete()
		{
			Content.MaterialCompletionChecklist checklist = module.Course.Checklist;
			if (IsMissingFile())
			{
				return false;
			}
			if (checklist.CheckDescription && string.IsNullOrEmpty(GetDescription().Trim()))
			{
				return false;
			}
			if (checklist.CheckTags && string.IsNullOrEmpty(GetTags().Trim()))
			{
				return false;
			}
			if (checklist.CheckVirtualTutorRole && string.IsNullOrEmpty(GetVirtualTutorRole().Trim()))
			{
				return false;
			}
			if (IsTest())
			{
				// Retake and tutor settings use 1 to require the flag on and 2 to require it off;
				// any other value skips the check. For example, AllowTestRetake 2 with Retake true
				// fails.
				if (checklist.AllowTestRetake == 1 && !GetTest().Retake)
				{
					return false;
				}
				if (checklist.AllowTestRetake == 2 && GetTest().Retake)
				{
					return false;
				}
				if (checklist.EnableTutor == 1 && !GetTest().EnableChatBot)
				{
					return false;
				}
				if (checklist.EnableTutor == 2 && GetTest().EnableChatBot)
				{
					return false;
				}
				// Numeric targets apply only when positive and must then match exactly, so a
				// checklist PassMark of 0 accepts any pass mark.
				if (checklist.ObtainableMark > 0 && GetTest().ObtainableMark != checklist.ObtainableMark)
				{
					return false;
				}
				if (checklist.PassMark > 0 && GetTest().PassMark != checklist.PassMark)
				{
					return false;
				}
				if (checklist.TestDuration > 0 && GetTest().Duration != checklist.TestDuration)
				{
					return false;
				}
				// When the checklist sets a mode, the test mode must equal it exactly, case
				// included.
				if (!string.IsNullOrEmpty(checklist.TestMode) && !GetTest().Mode.Equals(checklist.TestMode))
				{
					return false;
				}
			}
			if (IsFlashcard())
			{
				if (GetAnswers().Count == 0)
				{
					return false;
				}
				int answerIndex = 0;
				foreach (string item in GetAnswers())
				{
					// A blank answer fails the item unless it is the last one and not the only
					// one, so a single trailing empty entry is tolerated. With three answers, an
					// empty answer at index 2 passes but one at index 0 or 1 fails. A list holding
					// just one empty answer fails because answerIndex is 0.
					if (item.Trim().Length == 0 && (answerIndex < GetAnswers().Count - 1 || answerIndex == 0))
					{
						return false;
					}
					answerIndex++;
				}
			}
			return true;
		}

		/// <summary>
		/// Falls back from the title to the lowercased file name for file items. For other kinds it
		/// uses the first 16 characters of a hash of the lowercased owner name, folder and name
		/// after a string replacement.
		/// </summary>
		public string GetKey()
		{
			if (!string.IsNullOrEmpty(Title))
			{
				return Title;
			}
			if (IsFile())
			{
				return Path.GetFileNameWithoutExtension(GetFile().Filename).ToLower();
			}
			return CryptoHelper.Hash((module.Name + GetFolder() + GetName()).ToLower().Replace(StringTable.CachedText71(), StringTable.CachedText54())).Substring(0, 16);
		}

		/// <summary>
		/// Non-flashcards count as blank. For flashcards only the first answer is examined, and it
		/// is not trimmed, so a single space is not blank.
		/// </summary>
		public bool IsAnswerBlank()
		{
			if (!IsFlashcard())
			{
				return true;
			}
			if (GetAnswers().Count == 0)
			{
				return true;
			}
			return GetAnswers()[0].Length == 0;
		}

		/// <summary>
		/// With decrypt false the file is opened read-only as stored; otherwise CryptoHelper opens
		/// it decrypted with the given key.
		/// </summary>
		public Stream OpenStream(bool decrypt = true, string key = "")
		{
			string text = GetFilePath();
			if (!decrypt)
			{
				return new FileStream(text, FileMode.Open, FileAccess.Read);
			}
			return CryptoHelper.OpenDecryptedStream(text, key);
		}

		/// <summary>
		/// Like ToDictionary, but no text is written to disk and the file entry is only the
		/// Filename string instead of the attribute object.
		/// </summary>
		public Dictionary<string, object> ToExportDictionary()
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>
			{
				[StringTable.KeyTitle()] = Title,
				[StringTable.KeyName()] = GetName(),
				[StringTable.KeyFolder()] = GetFolder(),
				[StringTable.KeyKind()] = GetKind()
			};
			if (IsFile() || HasLocalFile())
			{
				dictionary[StringTable.KeyFile()] = GetFile().Filename;
			}
			if (Attachments.Count > 0)
			{
				dictionary[StringTable.KeyAttachments()] = Attachments;
			}
			return dictionary;
		}

		/// <summary>
		/// Lists the file, test and flashcard kinds, in that order.
		/// </summary>
		public static List<string> GetTypes()
		{
			return new List<string> { StringTable.mlb(), StringTable.mla(), StringTable.mlc() };
		}

		/// <summary>
		/// Items in different folders compare as equal. Within one folder they order by sort rank,
		/// so files come before flashcards and flashcards before tests.
		/// </summary>
		public int CompareTo(LectureItem other)
		{
			if (!GetFolder().Equals(other.GetFolder()))
			{
				return 0;
			}
			return GetSortRank().CompareTo(other.GetSortRank());
		}

		/// <summary>
		/// Files and any unrecognised kind rank 1, flashcards 2 and tests 3.
		/// </summary>
		public int GetSortRank()
		{
			if (!IsTest())
			{
				if (!IsFlashcard())
				{
					return 1;
				}
				return 2;
			}
			return 3;
		}
	}
}
