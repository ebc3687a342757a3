// 日記コメント記入履歴: diaries one has commented on. The count is set on the cached diary, so
// a changed count marks it Updated.
class diarycomment {
	GetTourPages() {
		return ['new_comment.pl'];
	}

	Check(url, html) {
		return ParseUtil.ListItems(html).map(function (item) {
			var title = ParseUtil.SplitCount(item.text);
			var page = cache.GetDiary(ParseUtil.Query(item.url, 'id'));
			page.Url = item.url;
			page.Name = title.text;
			page.PersonName = item.note;
			page.PersonID = ParseUtil.Query(item.url, 'owner_id');
			page.CommentCount = title.count;
			return page;
		});
	}

	IsSameObject(a, b) {
		return ParseUtil.SamePage(a, b, 'Diary');
	}
}
