// Å‹ß‚Ì‘‚«‚İ: the latest comments written on one's own diaries.
class mydiarycomment {
	GetTourPages() {
		return ['list_comment.pl'];
	}

	Check(url, html) {
		var O = ParseUtil.Objects;
		return ParseUtil.ListItems(html).map(function (item) {
			var comment = new O.DiaryComment(ParseUtil.Query(item.url, 'id'));
			comment.PersonName = item.note;
			comment.Value = item.text;
			comment.Url = item.url;
			return comment;
		});
	}

	IsSameObject(a, b) {
		return b != null && b.GetType().Name == 'DiaryComment' && a.TargetID == b.TargetID
			&& a.PersonName == b.PersonName && a.Value == b.Value;
	}
}
