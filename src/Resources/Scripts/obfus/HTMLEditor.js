/* HTML editor client: one HTMLEditor per editor on the page, created and started by the script the server writes. */
function HTMLEditor(id, prev, panelId, a, b, modules, images) {
	var o = this, i, m = HTMLEditor._defMenu;
	if (prev && prev._dispose) prev._dispose();
	o._modules = modules || []; o._images = images || [];
	o._mode = 'html'; o._undo = []; o._redo = []; o.keyboardEnabled = true;
	o.defaultTable = {}; o.main_alerts = []; o.popup_headers = []; o._ContextMenu = [];
	for (i = 0; i < m.length; i++) o._ContextMenu.push(m[i].slice());
	o.scriptVersion = document.execCommand && 'designMode' in document ? o._modules[0] : 'notsupported';
	o._textArea = document.getElementById(panelId);
	if (o._textArea && o.scriptVersion != 'notsupported') { HTMLEditor._CUROBJ_ = o; HTMLEditor._all[id] = o; }
}
HTMLEditor._CUROBJ_ = null;
HTMLEditor._all = {};
HTMLEditor._mc = {};
HTMLEditor.is_Safari = /safari/i.test(navigator.userAgent) && !/chrom/i.test(navigator.userAgent);
HTMLEditor.placeHolderSel = '.ed_placeholder';
HTMLEditor._names = ('_tableProperties _cellProperties _imageProperties _flashProperties _mediaProperties _bgImageProperties _mozPastePlain ' +
	'_selectColor _clearStyles _urlProperties _insertIcon _insertAnchor _insertPlaceHolder _insertSpec _imageBrows _flashBrows _mediaBrows ' +
	'_urlBrows _spellCheck _customPopup __anchor __bgImage_pr __cell __color __customPopup __div __flash_pr __flashBrows __form __icons ' +
	'__image_pr __imageBrows __input __media_pr __mediaBrows __PastePlain __placeHolder __spec __spellCheck __table __url_link __urlBrows').split(' ');
HTMLEditor._stopEvent = function (e) {
	e = e || window.event;
	if (e) { if (e.preventDefault) { e.preventDefault(); e.stopPropagation(); } else { e.cancelBubble = true; e.returnValue = false; } }
	return false;
};
HTMLEditor.getSelParent = function (o) { return o.getRange() ? o.getSelectedElement() : o.getDocument().body; };
HTMLEditor._defMenu = [];
'cut copy paste'.replace(/\w+/g, function (n) { HTMLEditor._defMenu.push(['*', function (o) { o[n](); }, n, false, true, null, true, n]); });
// The start script checks that this getter exists; it returns the client object of a server id.
function oboutGetEditor(id) { return HTMLEditor._all[id] || window['obj_' + id] || null; }

(function (P) {
	var E = HTMLEditor._stopEvent, k,
		T = { bold: 'bold', italic: 'italic', underline: 'underline', strikeThrough: 'strikeThrough', subScript: 'subscript', superScript: 'superscript' },
		M = { paragraph: ['formatBlock', '<p>'], justifyLeft: 0, justifyCenter: 0, justifyRight: 0, justifyFull: 0,
			decreaseIndent: ['outdent'], increaseIndent: ['indent'], insertHR: ['insertHorizontalRule'], selectAll: 0 },
		F = ['bold', 'italic', 'underline', 'strikeThrough', 'subscript', 'superscript'];
	function enc(h) { return h.replace(/&/g, '&amp;').replace(/"/g, '&quot;').replace(/</g, '&lt;').replace(/>/g, '&gt;'); }
	function unwrap(e) { var p = e.parentNode; while (e.firstChild) p.insertBefore(e.firstChild, e); p.removeChild(e); }
	function bsrc(e, a) { if (e.getAttribute('active_src')) e.src = e.getAttribute(a ? 'active_src' : 'passive_src'); else e.style.opacity = a ? 0.7 : ''; }
	function cmd(n, c, v) { P[n] = function () { this._exec(c, v); }; }
	function st(n, c) { P[n + 'State'] = function () { try { return this._mode == 'html' && this.getDocument().queryCommandState(c); } catch (e) { return false; } }; }
	function flag(n, f) { P[n] = function () { this[f] = !this[f]; this._styles(); this._upd(); }; P[n + 'State'] = function () { return !!this[f]; }; }
	for (k in T) { cmd(k, T[k]); st(k, T[k]); }
	for (k in M) cmd(k, M[k] ? M[k][0] : k, M[k] && M[k][1]);
	flag('anchorsOn', 'showAnchors'); flag('placeHoldersOn', 'showPlaceHolders');

	P.getDocument = function () { try { return this._iframe.contentWindow.document; } catch (e) { return null; } };
	P.getRange = function () { var d = this.getDocument(), s = d && d.getSelection(); return s && s.rangeCount ? s.getRangeAt(0) : null; };
	P.getSelectedElement = function () {
		var r = this.getRange(), n, c;
		if (!r) return null;
		n = r.startContainer; c = n.childNodes && n.childNodes[r.startOffset];
		if (n == r.endContainer && c && c.nodeType == 1 && r.endOffset - r.startOffset == 1) return c;
		n = r.commonAncestorContainer; return n.nodeType == 1 ? n : n.parentNode;
	};
	P._saveSel = function () { var r = this.getRange(); this._savedRange = r ? r.cloneRange() : null; };
	P._restoreSel = function () { var r = this._savedRange, s; this.focusEditor(); if (r) { s = this.getDocument().getSelection(); s.removeAllRanges(); s.addRange(r); } };
	P._select = function (r) { var s = this.getDocument().getSelection(); s.removeAllRanges(); s.addRange(r); };
	P._caret = function (b) { var d = this.getDocument(), r = d.createRange(); r.selectNodeContents(d.body); r.collapse(!!b); this._select(r); };
	P.insertHTML = function (h) {
		if (this._savedRange) this._restoreSel(); else this.focusEditor();
		this._savedRange = null; this._undoSave(); this.getDocument().execCommand('insertHTML', false, h); this._upd();
	};
	P._undoSave = function () {
		var d = this.getDocument(), u = this._undo, h;
		if (!d || !d.body) return;
		h = d.body.innerHTML; if (u[u.length - 1] != h) u.push(h);
		if (u.length > 50) u.shift();
		this._redo = [];
	};
	P._ur = function (a, b) {
		var d = this.getDocument(), h;
		if (this._mode != 'html') return;
		h = d.body.innerHTML;
		while (a.length && a[a.length - 1] == h) a.pop();
		if (!a.length) return;
		b.push(h); d.body.innerHTML = a.pop(); this._caret(); this._upd();
	};
	P.undo = function () { this._ur(this._undo, this._redo); };
	P.redo = function () { this._ur(this._redo, this._undo); };
	P._exec = function (c, v) {
		var r, d = this.getDocument();
		if (this._mode != 'html') return false;
		this.focusEditor(); this._undoSave();
		try { r = v == null ? d.execCommand(c) : d.execCommand(c, false, v); } catch (e) {}
		this._upd(); return r;
	};
	P._find = function (a, n, k) { for (var i = 0; a && i < a.length; i++) if (a[i].name == n) return a[i][k]; return n; };
	P._alertText = function (n) { return this._find(this.main_alerts, n, 'message'); };
	P._popupTitle = function (n, e) { return this._find(this.popup_headers, n, e ? 'message' : 'title'); };
	P._alert = function (n) { alert(this._alertText(n)); };
	P._modUrl = function (n) { return this._modules[HTMLEditor._names.indexOf(n) + 1]; };
	P._loadModule = function (n, cb) {
		var c = HTMLEditor._mc, x;
		if (c[n] != null) return cb(c[n]);
		x = new XMLHttpRequest(); x.open('GET', this._modUrl(n), true);
		x.onreadystatechange = function () { if (x.readyState == 4) { if (x.status == 200) c[n] = x.responseText; cb(x.status == 200 ? x.responseText : ''); } };
		x.send(null);
	};
	P._field = function (n) { return document.getElementsByName(n)[0]; };
	P._form = function () { return this._textArea.form || document.forms[0]; };
	P.isPopup = function () { return false; };
	P._stopEvent = function (e) { return E(e); };
	P._butOver = P._butDown = function (e) { bsrc(e, 1); };
	P._butOut = P._butUp = function (e) { bsrc(e, e.getAttribute('but_status') == '_a'); };
	P._butState = function (id, f) { var e = document.getElementById(id), a = !!f.call(this); if (e) { e.setAttribute('but_status', a ? '_a' : '_n'); bsrc(e, a); } };

	// start
	P.openWait = function () {
		var o = this, w, p = o._textArea && o._textArea.parentNode;
		if (!p || o._wait || !(o._AjaxWait || o._pleaseWait)) return;
		w = o._wait = document.createElement('div');
		w.style.cssText = 'position:absolute;left:0;top:0;right:0;bottom:0;z-index:9999;background:#fff;opacity:.85;text-align:center;padding-top:40px;font:12px tahoma,arial';
		w.innerHTML = (o._AjaxWait ? '<img src="' + o._images[6] + '" alt=""> ' : '') + (o._pleaseWait ? o._alertText('pleaseWait') : '');
		p.style.position = 'relative'; p.appendChild(w);
	};
	P._closeWait = function () { var w = this._wait; if (w && w.parentNode) w.parentNode.removeChild(w); this._wait = null; };
	P._prepareHTML = function (f) { return f ? f.value.replace(/\\\\n|\\n/g, function (m) { return m.length > 2 ? '\\n' : '\n'; }) : ''; };
	P.activate = function () {
		var o = this, t = o._textArea, f, d, x;
		try {
			if (o._disposed || !t) return;
			f = o._iframe = document.createElement('iframe');
			f.frameBorder = 0; f.style.height = t.style.height;
			if (o.ignoreTab) f.tabIndex = t.tabIndex = -1; else if (o._TabIndex > 0) f.tabIndex = t.tabIndex = o._TabIndex;
			t.parentNode.insertBefore(f, t); t.style.display = 'none'; t.style.visibility = '';
			d = f.contentWindow.document; d.open(); d.write('<!DOCTYPE html><html><head></head><body></body></html>'); d.close();
			o._setBody(o.InitialCleanUp ? o._cleanWord(t.value) : t.value);
			if (o.rtlSet) d.body.dir = 'rtl';
			o._design();
			try { d.execCommand('defaultParagraphSeparator', false, 'p'); d.execCommand('styleWithCSS', false, false); } catch (e) {}
			o._events(d, f.contentWindow);
			o._org = o._last = o._html();
			x = o._field(o.clientID); if (x) x.value = enc(o._org);
			o.isActivated = true;
			if (o._ModeHTML || o._PreviewOnInit) o.chMode(o._ModeHTML ? 'text' : 'preview');
			else if (o._autoFocus) { x = [window.pageXOffset, window.pageYOffset]; o.focusEditor(); o._caret(o._StartEnd); if (!o.scrollIntoView) window.scrollTo(x[0], x[1]); }
			if (o.scrollIntoView) document.getElementById(o.mainDivId).scrollIntoView();
			o._upd();
		} finally { o._closeWait(); HTMLEditor._CUROBJ_ = null; }
	};
	P._events = function (d, w) {
		var o = this, t = o._textArea;
		function on(x, n, f) { x.addEventListener(n, f, false); }
		function up() { o._upd(); }
		function key(e) { o._key(e); }
		function no(n) { return function (e) { if (o[n]) E(e); }; }
		function foc() { o._wasFocused = true; }
		on(d, 'keydown', key); on(t, 'keydown', key);
		'keyup mouseup input selectionchange'.replace(/\w+/g, function (n) { on(d, n, up); });
		on(d, 'mousedown', function () { o._hideMenu(); foc(); });
		on(document, 'mousedown', function () { o._hideMenu(); });
		on(w, 'focus', foc); on(t, 'focus', foc);
		on(d, 'contextmenu', function (e) { if (o._showMenu(e.target, e.clientX, e.clientY)) E(e); });
		on(d, 'paste', function (e) { o._paste(e); }); on(t, 'paste', no('_NoPaste'));
		'drop dragover'.replace(/\w+/g, function (n) { on(d, n, no('_NoDrop')); on(t, n, no('_NoDrop')); });
	};
	P._key = function (e) {
		var o = this, h = o._hotkeys, c = (e.key || '').toLowerCase(), i, z;
		for (i = 0; h && i < h.length; i++)
			if ((h[i][1] == null ? !/^(control|shift|alt|meta)$/.test(c) : h[i][1] == c) && !h[i][2] == !e.altKey && !h[i][3] == !e.shiftKey && !h[i][4] == !e.ctrlKey) {
				E(e); h[i][0](o, e); return;
			}
		if (!o.keyboardEnabled) return E(e);
		if (o._mode != 'html' || e.target == o._textArea) return;
		z = e.ctrlKey || e.metaKey;
		if (e.keyCode == 9) { E(e); if (!o.suppressTab) o.insertHTML('&nbsp;&nbsp;&nbsp; '); }
		else if (z && (c == 'z' || c == 'y')) { E(e); o[c == 'y' || e.shiftKey ? 'redo' : 'undo'](); }
		else { if (z || e.keyCode == 13 || new Date() - (o._kt || 0) > 1000) o._undoSave(); o._kt = new Date(); }
	};
	P._paste = function (e) {
		var o = this, h = e.clipboardData && e.clipboardData.getData('text/html');
		if (o._NoPaste) return E(e);
		if (h && (o._wordPaste || /urn:schemas-microsoft-com|mso-|class="?Mso/i.test(h))) { E(e); o.insertHTML(o._cleanWord(h, 1)); }
		else o._undoSave();
		o._wordPaste = false;
	};
	P._cleanWord = function (h, f) {
		if (f) h = h.replace(/^[\s\S]*<body[^>]*>|<\/body>[\s\S]*$/gi, '');
		return h.replace(/<!--[\s\S]*?-->|<!\[[^\]]*\]>|<xml[^>]*>[\s\S]*?<\/xml>|<\/?(\w+:\w+|meta|link)(\s[^>]*)?>/gi, '')
			.replace(/\sclass=("?)Mso[^"\s>]*\1|\slang=("?)[^"\s>]*\2/gi, '')
			.replace(/\sstyle="([^"]*)"/gi, function (m, s) { s = s.replace(/(^|;)\s*mso-[^;]*/gi, '').replace(/^[\s;]+/, ''); return s ? ' style="' + s + '"' : ''; })
			.replace(/<span\s*>([\s\S]*?)<\/span>/gi, '$1');
	};

	// content
	P._setBody = function (h) {
		var d = this.getDocument();
		if (this.fullHTML && /<html/i.test(h)) d.documentElement.innerHTML = h.replace(/^[\s\S]*?<html[^>]*>|<\/html>[\s\S]*$/gi, '');
		else d.body.innerHTML = h;
		this._styles();
	};
	P._styles = function () {
		var o = this, d = o.getDocument(), hd = d && d.getElementsByTagName('head')[0], l, i, im = o._images, a = o._addCssFiles || [], s = '';
		function add(t, v, x) {
			if (!v) return;
			var e = d.createElement(t); e.setAttribute('data-he', x || 1);
			if (t == 'link') { e.rel = 'stylesheet'; e.href = v; } else e.textContent = v;
			hd.appendChild(e);
		}
		function mk(b, q, u) { return b ? q + '{padding-left:14px;background:url("' + u + '") no-repeat 0 50%}' : ''; }
		if (!hd) return;
		l = hd.querySelectorAll('[data-he]');
		for (i = 0; i < l.length; i++) l[i].parentNode.removeChild(l[i]);
		if (o.defaultStyles) add('style', o.defaultStyles); else { add('link', o._CSSfile); add('link', im[10]); }
		for (i = 0; i < a.length; i++) add('link', a[i]);
		if (o._DefaultFontFamily) s += 'font-family:' + o._DefaultFontFamily + ';';
		if (o._DefaultFontSize) s += 'font-size:' + o._DefaultFontSize + ';';
		add('style', s && 'body{' + s + '}');
		if (o._mode == 'html') {
			add('link', im[11], 'd');
			add('style', mk(o.showAnchors, 'a[name]:not([href])', im[0]) + mk(o.showPlaceHolders, HTMLEditor.placeHolderSel, im[4]), 'd');
		}
	};
	P._design = function () { var d = this.getDocument(); d.designMode = this._mode == 'html' ? 'on' : 'off'; this._styles(); };
	P._html = function () {
		var o = this, d = o.getDocument(), h, c, l, i;
		if (o._mode == 'text') h = o._textArea.value;
		else if (o.fullHTML) {
			c = d.documentElement.cloneNode(true); l = c.querySelectorAll('[data-he]');
			for (i = 0; i < l.length; i++) l[i].parentNode.removeChild(l[i]);
			h = '<html>' + c.innerHTML + '</html>';
		} else h = d.body.innerHTML;
		h = h.replace(/\u200b/g, '');
		if (o.NoScript) h = h.replace(/<script[\s\S]*?<\/script>/gi, '').replace(/\son\w+=("[^"]*"|'[^']*'|[^\s>]*)/gi, '').replace(/(href|src)=(["'])\s*javascript:[^"']*\2/gi, '$1=$2$2');
		if (o.predicatedTags) h = h.replace(/<(\/?)b(?=[\s>])/gi, '<$1strong').replace(/<(\/?)i(?=[\s>])/gi, '<$1em');
		if (o.relativeImages) h = h.split('src="' + location.protocol + '//' + location.host).join('src="');
		if (o.NoUnicode) h = h.replace(/[\ud800-\udbff][\udc00-\udfff]|[\u0080-\uffff]/g, function (c) {
			return '&#' + (c.length > 1 ? (c.charCodeAt(0) - 0xd800) * 1024 + c.charCodeAt(1) - 0xdc00 + 0x10000 : c.charCodeAt(0)) + ';';
		});
		return /^\s*(<br>|<p><br><\/p>)?\s*$/i.test(h) ? '' : h;
	};
	P._upd = function () { var o = this; clearTimeout(o._ut); o._ut = setTimeout(function () { o._sync(); }, 30); };
	P._sync = function () {
		var o = this, h, x;
		if (o._disposed || !o.isActivated) return;
		o._size();
		if (o._mode == 'html' && o.updateToolbar) try { o.updateToolbar(); } catch (e) {}
		h = o._html();
		if (h != o._last) {
			o._last = h; x = o._field(o.clientID);
			if (x) x.value = enc(h);
			if (o.clientValidation) o._validate();
			if (o.onClientContentChanged) try { o.onClientContentChanged(o); } catch (e) {}
		}
	};
	P._validate = function () {
		var v = window.Page_Validators || [], i;
		for (i = 0; i < v.length; i++) if (v[i].controltovalidate == this.clientID) {
			if (window.ValidatorValidate) ValidatorValidate(v[i]); else if (window.ValidatorUpdateDisplay) ValidatorUpdateDisplay(v[i], v[i]._isvalid = v[i].evaluationfunction(v[i]));
		}
	};
	P._size = function () {
		var o = this, m = document.getElementById(o.mainDivId);
		if (o._setRealSize && m && m.offsetWidth) { o._setRealSize(); o._setRealSize = null; }
		if (o._iframe) o._iframe.style.height = o._textArea.style.height;
	};
	P._dispose = function () { var a = HTMLEditor._all, i; this._disposed = true; this._hideMenu(); clearTimeout(this._ut); for (i in a) if (a[i] == this) delete a[i]; };

	// modes
	P.mode = function () { return this._mode; };
	P.setMode = function (m, cb) {
		var o = this, t = o._textArea;
		o._hideMenu();
		if (o._iframe && m != o._mode) {
			if (m == 'text') t.value = o._html();
			else if (o._mode == 'text') { o._undoSave(); o._setBody(t.value); }
			o._iframe.style.display = m == 'text' ? 'none' : '';
			t.style.display = m == 'text' ? '' : 'none';
			o._mode = m; o._design();
		}
		o._waitSetMode = false;
		if (typeof cb == 'function') cb();
	};
	P.focusEditor = function () {
		this._size(); this._wasFocused = true;
		try { if (this._mode == 'text') this._textArea.focus(); else this._iframe.contentWindow.focus(); } catch (e) {}
	};

	// post back
	P.__submit = function (b) {
		var o = this, h, x, m;
		if (o._disposed) return true;
		x = o._field(o._hiddenContent + '_org');
		h = o.isActivated ? o._html() : o._prepareHTML(x);
		if (x) x.disabled = true;
		if (!o._remainLf) h = h.replace(/>\s*\r?\n\s*</g, '><').replace(/\r?\n/g, ' ');
		o._field(o._hiddenContent).value = h = enc(h);
		x = o._field(o.clientID); if (x) x.value = h;
		x = o._field('content_changed_' + o.clientID); if (x) x.value = o.isActivated && o._html() != o._org ? 1 : '';
		x = o._field(o.mainDivVisibleName); m = document.getElementById(o.mainDivId);
		if (x && m) x.value = m.style.display != 'none';
		if (b) {
			if (o._causesValidation && typeof Page_ClientValidate == 'function' && !Page_ClientValidate(o._validationGroup)) return false;
			o._post(o.content_submitted_name);
		}
		return true;
	};
	P._post = function (n) {
		var a = HTMLEditor._all, i;
		for (i in a) if (a[i] != this && a[i].__submit) a[i].__submit();
		this._field(n).value = 1; this.openWait(); this._form().submit();
	};
	P.__cancel = function () {
		var o = this;
		if (o.ClientCancel && o.ClientCancel(o) === false) return;
		if (o._mode == 'text') o._textArea.value = o._org; else { o._undoSave(); o._setBody(o._org); o._upd(); }
		if (o.content_canceled_event) { o.__submit(); o._post(o.content_canceled_name); }
	};

	// quick formatting
	P._wrap = function (e, r) { e.appendChild(r.extractContents()); r.insertNode(e); r.selectNodeContents(e); this._select(r); };
	P.getClassName = function () {
		var e = this._mode == 'html' && HTMLEditor.getSelParent(this);
		return e && e.tagName != 'BODY' && e.className || '';
	};
	P.setClassName = function (c) {
		var o = this, r, e, s, d = o.getDocument();
		if (o._mode != 'html' || o.isPopup()) return false;
		o.focusEditor(); r = o.getRange(); e = o.getSelectedElement();
		if (!r || !e) return false;
		o._undoSave();
		if (!r.collapsed && c && r.toString() != e.textContent) {
			s = d.createElement('span'); s.className = c; o._wrap(s, r);
		} else if (e.tagName == 'BODY') return false;
		else if (c) e.className = c; else e.removeAttribute('class');
		o._upd(); return true;
	};

	// context menu: entries [TAG or '*', fn(editor, element), title, separatorBefore, enabled, check(editor, element) or null, builtIn, name]
	P.RemoveContextMenuItem = function (n) { var m = this._ContextMenu, i; for (i = m.length - 1; i >= 0; i--) if (m[i][7] == n) m.splice(i, 1); };
	P._context_menu_loc = function (a) { var m = this._ContextMenu, i, j; for (i = 0; i < a.length; i++) for (j = 0; j < m.length; j++) if (m[j][7] == a[i][0]) m[j][2] = a[i][1]; };
	P._showMenu = function (t, x, y) {
		var o = this, m = o._ContextMenu, u, i, e, r, n = 0;
		o._hideMenu();
		if (o._mode != 'html' || o.isPopup() || !t) return false;
		if (t.nodeType != 1) t = t.parentNode;
		r = o._iframe.getBoundingClientRect();
		u = o._menu = document.createElement('div');
		u.style.cssText = 'position:absolute;z-index:10000;background:#fff;border:1px solid #888;padding:2px 0;font:12px tahoma,arial;box-shadow:2px 2px 4px #aaa;left:' +
			(r.left + x + window.pageXOffset) + 'px;top:' + (r.top + y + window.pageYOffset) + 'px';
		for (i = 0; i < m.length; i++) {
			for (e = t; e && e.nodeType == 1 && m[i][0] != '*' && e.tagName != m[i][0]; ) e = e.parentNode;
			if (e && e.nodeType == 1 && m[i][4] && (!m[i][5] || m[i][5](o, e))) o._item(u, m[i], e, n++ && m[i][3]);
		}
		if (n) document.body.appendChild(u); else o._menu = null;
		return n > 0;
	};
	P._item = function (u, a, e, s) {
		var o = this, v = document.createElement('div');
		v.style.cssText = 'padding:2px 16px;cursor:pointer;white-space:nowrap' + (s ? ';border-top:1px solid #ccc' : '');
		v.textContent = a[2];
		v.onmouseover = function () { v.style.background = '#c9dcf2'; };
		v.onmouseout = function () { v.style.background = ''; };
		v.onmousedown = function (ev) { E(ev); o._hideMenu(); o.focusEditor(); a[1](o, e); o._upd(); };
		u.appendChild(v);
	};
	P._hideMenu = function () { var u = this._menu; if (u && u.parentNode) u.parentNode.removeChild(u); this._menu = null; };
	P.contextMenu = function () { var r = this.getRange(), b = r && r.getBoundingClientRect(); if (b) this._showMenu(this.getSelectedElement(), b.left, b.bottom); };

	// fonts, colours and the text indicator
	P._qv = function (c) { try { return this._mode == 'html' ? this.getDocument().queryCommandValue(c) : ''; } catch (e) { return ''; } };
	P.foreColorValue = function () { return this._qv('foreColor'); };
	P.backColorValue = function () { var v = this._qv('backColor'); return /^rgba\(.*,\s*0\)$/.test(v) ? 'transparent' : v; };
	P.fontName = function (s, e) { this._font(s, e, 'fontFamily'); };
	P.fontSize = function (s, e) { this._font(s, e, 'fontSize'); };
	P._font = function (s, e, p) { if (e && e.type == 'click' && !HTMLEditor.is_Safari) return; this.focusEditor(); if (s.value) this._styleSel(p, s.value); };
	P._styleSel = function (p, v) {
		var o = this, d = o.getDocument(), r = o.getRange(), l, i, e, n, a = [];
		if (o._mode != 'html' || !r) return;
		o._undoSave();
		if (r.collapsed) {
			n = d.createElement('span'); n.style[p] = v; n.appendChild(d.createTextNode('\u200b')); r.insertNode(n);
			r.setStart(n.firstChild, 1); r.collapse(true); o._select(r);
		} else {
			d.execCommand('styleWithCSS', false, false); d.execCommand('fontSize', false, 7);
			l = d.body.querySelectorAll('font[size="7"]');
			for (i = 0; i < l.length; i++) { e = l[i]; n = d.createElement('span'); n.style[p] = v; while (e.firstChild) n.appendChild(e.firstChild); e.parentNode.replaceChild(n, e); a.push(n); }
			if (a.length) { r = d.createRange(); r.setStartBefore(a[0]); r.setEndAfter(a[a.length - 1]); o._select(r); }
		}
		o._upd();
	};
	P.fontNameState = function (id) { return this._fstate(id, 'fontFamily'); };
	P.fontSizeState = function (id) { return this._fstate(id, 'fontSize'); };
	P._fstate = function (id, p) {
		var o = this, e = o._iframe && HTMLEditor.getSelParent(o), b, v, x, s, i;
		function px(q) { return parseFloat(q) * (/pt$/.test(q) ? 4 / 3 : 1); }
		function ff(q) { return (q || '').split(',')[0].replace(/["'\s]/g, '').toLowerCase(); }
		if (!e) return '';
		b = e.ownerDocument.body; v = o._iframe.contentWindow.getComputedStyle(e, null)[p];
		if (!id) return v;
		s = document.getElementById(id).getElementsByTagName('select')[0];
		for (x = e; x && x != b && !x.style[p] && !(x.tagName == 'FONT' && x.getAttribute(p == 'fontSize' ? 'size' : 'face')); ) x = x.parentNode;
		for (i = s.options.length - 1; i > 0 && !(p == 'fontSize' ? Math.abs(px(s.options[i].value) - px(v)) < 0.5 : ff(s.options[i].value) == ff(v)); i--);
		s.selectedIndex = o._FontNotSet && (!x || x == b) ? 0 : i;
	};
	P._clearColor = function (p, c) {
		var o = this, d = o.getDocument(), r = o.getRange(), a = p == 'color' ? 'color' : 'bgcolor', k = 'rgb(1, 2, 3)', l, i, j, e, q = [];
		function un(e) { e.style[p] = ''; e.removeAttribute(a); if (!e.getAttribute('style')) e.removeAttribute('style'); if (/^(SPAN|FONT)$/.test(e.tagName) && !e.attributes.length) unwrap(e); }
		if (o._mode != 'html' || !r) return;
		o._undoSave();
		if (r.collapsed) {
			for (e = HTMLEditor.getSelParent(o); e && e.tagName != 'BODY'; e = e.parentNode) if (e.style[p] || e.getAttribute(a)) { un(e); break; }
		} else {
			d.execCommand('styleWithCSS', false, true); d.execCommand(c, false, k); d.execCommand('styleWithCSS', false, false);
			l = d.body.getElementsByTagName('*');
			for (i = 0; i < l.length; i++) if (l[i].style[p] == k) q.push(l[i]);
			for (i = 0; i < q.length; i++) { l = q[i].getElementsByTagName('*'); for (j = l.length - 1; j >= 0; j--) un(l[j]); un(q[i]); }
		}
		o._upd();
	};
	P.foreColorClear = function () { this._clearColor('color', 'foreColor'); };
	P.backColorClear = function () { this._clearColor('backgroundColor', 'hiliteColor'); };

	// other commands
	P._each = function (f) {
		var r = this.getRange(), l, i, a = [];
		if (!r) return;
		l = this.getDocument().body.getElementsByTagName('*');
		for (i = 0; i < l.length; i++) if (r.intersectsNode(l[i])) a.push(l[i]);
		for (i = 0; i < a.length; i++) f(a[i], r);
	};
	P._block = function () {
		var e = HTMLEditor.getSelParent(this), w = this._iframe.contentWindow;
		while (e && e.tagName != 'BODY' && w.getComputedStyle(e, null).display == 'inline') e = e.parentNode;
		return e;
	};
	P.clearStyles = function () {
		var o = this;
		if (o._mode == 'html') o._loadModule('_clearStyles', function (t) { if (t) new Function('E', t.replace(/<\/?script[^>]*>/gi, ''))(o); });
	};
	P._list = function (c) {
		var o = this, d = o.getDocument(), r, l, i, p, q, b;
		o._exec(c); r = o.getRange(); b = r && [r.startContainer, r.startOffset, r.endContainer, r.endOffset];
		l = d.querySelectorAll('p>ul,p>ol');
		for (i = 0; i < l.length; i++) {
			p = l[i].parentNode; q = p.cloneNode(false);
			while (l[i].nextSibling) q.appendChild(l[i].nextSibling);
			p.parentNode.insertBefore(q, p.nextSibling); p.parentNode.insertBefore(l[i], q);
			if (!p.firstChild) p.parentNode.removeChild(p);
			if (!q.firstChild) q.parentNode.removeChild(q);
		}
		if (b && l.length) { r = d.createRange(); r.setStart(b[0], b[1]); r.setEnd(b[2], b[3]); o._select(r); }
	};
	P.orderedList = function () { this._list('insertOrderedList'); };
	P.bulletedList = function () { this._list('insertUnorderedList'); };
	P.removeAlignment = function () {
		if (this._mode != 'html') return;
		this._undoSave();
		this._each(function (e) { e.style.textAlign = ''; e.removeAttribute('align'); if (!e.getAttribute('style')) e.removeAttribute('style'); });
		this._upd();
	};
	P._dir = function (v) {
		var o = this, e;
		if (o._mode != 'html') return;
		o._undoSave(); e = o._block();
		if (!e || e.tagName == 'BODY') { o.getDocument().execCommand('formatBlock', false, '<p>'); e = o._block(); }
		if (e) e.dir = v;
		o._upd();
	};
	P.ltr = function () { this._dir('ltr'); };
	P.rtl = function () { this._dir('rtl'); };
	P.ltrState = function () { return this._dirState() == 'ltr'; };
	P.rtlState = function () { return this._dirState() == 'rtl'; };
	P._dirState = function () { var e = this._mode == 'html' && this._block(); return e ? this._iframe.contentWindow.getComputedStyle(e, null).direction : ''; };
	P._clip = function (c) { var r; try { r = this.getDocument().execCommand(c, false, null); } catch (e) {} if (!r) this._alert(c + 'NotAllowed'); this._upd(); };
	P.cut = function () { this._undoSave(); this._clip('cut'); };
	P.copy = function () { this._clip('copy'); };
	P.paste = function () { if (!this._NoPaste) { this._undoSave(); this._clip('paste'); } };
	P.pasteWord = function () { this._wordPaste = !this._NoPaste; this.paste(); };
	P.makeNotEditable = function () {
		var o = this, r = o.getRange(), e, d;
		if (o._mode != 'html' || !r) return;
		for (e = o.getSelectedElement(); e && e.nodeType == 1; e = e.parentNode)
			if (e.getAttribute('contenteditable') == 'false') { o._undoSave(); e.removeAttribute('contenteditable'); if (!e.attributes.length) unwrap(e); return o._upd(); }
		if (r.collapsed) return o._alert('selectText');
		o._undoSave(); d = o.getDocument().createElement('span'); d.contentEditable = false; o._wrap(d, r); o._upd();
	};
	P._case = function (u) {
		var o = this, r = o.getRange(), w, n, s, e, t, sc, so, ec, eo;
		if (o._mode != 'html' || !r) return;
		if (r.collapsed) return o._alert('selectText');
		o._undoSave(); sc = r.startContainer; so = r.startOffset; ec = r.endContainer; eo = r.endOffset;
		w = o.getDocument().createTreeWalker(r.commonAncestorContainer, 4, null, false);
		for (n = w.currentNode.nodeType == 3 ? w.currentNode : w.nextNode(); n; n = w.nextNode()) if (r.intersectsNode(n)) {
			s = n == sc ? so : 0; e = n == ec ? eo : n.length; t = n.data.substring(s, e);
			n.data = n.data.substring(0, s) + (u ? t.toUpperCase() : t.toLowerCase()) + n.data.substring(e);
		}
		r = o.getDocument().createRange(); r.setStart(sc, so); r.setEnd(ec, eo); o._select(r); o._upd();
	};
	P.toLowerCase = function () { this._case(0); };
	P.toUpperCase = function () { this._case(1); };
	P.getFormat = function () {
		var o = this, f = {}, i, s;
		function nb(v, x) { return v == x ? '' : v; }
		if (o._mode != 'html') return;
		for (i = 0; i < F.length; i++) f[F[i]] = o.getDocument().queryCommandState(F[i]);
		s = o._iframe.contentWindow.getComputedStyle(o.getDocument().body, null);
		f.c = nb(o.foreColorValue(), s.color); f.b = nb(o.backColorValue(), s.backgroundColor); f.n = nb(o.fontNameState(), s.fontFamily); f.s = nb(o.fontSizeState(), s.fontSize);
		o._format = f;
	};
	P.applyFormat = function () {
		var o = this, f = o._format, d = o.getDocument(), r = o.getRange(), i;
		if (o._mode != 'html') return;
		if (!f) return o._alert('noFormatCopied');
		if (!r || r.collapsed) return o._alert('selectText');
		o._undoSave(); d.execCommand('removeFormat', false, null);
		for (i = 0; i < F.length; i++) if (f[F[i]]) d.execCommand(F[i], false, null);
		d.execCommand('styleWithCSS', false, true);
		if (f.c) d.execCommand('foreColor', false, f.c);
		if (f.n) d.execCommand('fontName', false, f.n);
		if (f.b && f.b != 'transparent') d.execCommand('hiliteColor', false, f.b);
		d.execCommand('styleWithCSS', false, false);
		if (f.s) o._styleSel('fontSize', f.s);
		o._upd();
	};
	P.selectNone = function () { var s = this.getDocument().getSelection(); if (s.rangeCount) s.collapseToEnd(); this._upd(); };
	P.print = function () { this._iframe.contentWindow.print(); };
	P.preview = function () {
		var w = window.open('', '_blank'), d, l, i;
		if (!w) return;
		d = w.document; d.open(); d.write(this.getDocument().documentElement.outerHTML); d.close();
		l = d.querySelectorAll('[data-he=d]'); for (i = 0; i < l.length; i++) l[i].parentNode.removeChild(l[i]);
	};
	P._height = function (n) {
		var o = this, t = o._textArea, h = parseInt(t.style.height || t.offsetHeight, 10) + n, q = o.ShowQuickFormatDivId && document.getElementById(o.ShowQuickFormatDivId);
		if (h < 60) return o._alert('heightLimit');
		t.style.height = o._iframe.style.height = h + 'px';
		if (q && (q = q.childNodes[1])) q.style.height = parseInt(q.style.height || q.offsetHeight, 10) + n + 'px';
	};
	P.increaseHeight = function () { this._height(50); };
	P.decreaseHeight = function () { this._height(-50); };
})(HTMLEditor.prototype);

// A dialog is an overlay holding an iframe: its page is _modUrl(name), or <FolderScript>/<name>.aspx when that is ""
// (a site's page needs only the markup, with the ids its module lists at its top); its module (_<name>.html) then runs
// in it. The page's window gets: E (editor), A (args: el = element edited or null, cb, ...), $(id), off(ids..) hides
// fields with their labels, en(Enabled*, {Key:id}) hides the disabled ones, fill({id:v}), val(id), el(tag) (A.el after
// an undo step, or a new element), put(e) inserts a new one at the selection, at(e,attr,v), attrs(e,[ids],set),
// styles(style,{id:prop},set), px(v), esc(s), selHTML(), path(url) (as seen from the editor's page), color(id),
// browse(kind,id), bg(id,o), bgGet(style), bgSet(style,o), item(html) (a pickable cell; cur = the picked one),
// list(url,isImage). Buttons #ok (calls onOk(); false keeps it open) and #cancel are added when the page has no
// #cancel; init() runs when defined. Commands take an editor element (context menu) or look at the selection;
// customPopup(url, title) opens a site page in __customPopup (it may call parent.done(html)).
(function () {
	var inputNames = ['CheckBox', 'Radio', 'TextBox', 'Password', 'Hidden', 'Button', 'Submit', 'Reset'], i;

	HTMLEditor.prototype.isPopup = function () {
		return !!(this._pops && this._pops.length);
	};

	HTMLEditor.prototype.closePopup = function () {
		var overlay = this._pops.pop();
		if (overlay) overlay.parentNode.removeChild(overlay);
		if (!this._pops.length) {
			if (this._savedRange) this._restoreSel();
			this._savedRange = null;
			if (this.popupClosed) this.popupClosed();
		}
	};

	HTMLEditor.prototype._popup = function (name, module, args) {
		var editor = this, overlay = document.createElement('div'), caption, frame, waiting = module ? 2 : 1,
			url = editor._modUrl(name) || editor._field('FolderScript').value + '/' + name + '.aspx';
		if (!editor._pops) editor._pops = [];
		if (!editor._pops.length) editor._saveSel();
		editor._pops.push(overlay);
		overlay.style.cssText = 'position:fixed;left:0;top:0;right:0;bottom:0;z-index:10000;background:rgba(0,0,0,.2)';
		overlay.innerHTML = '<div style="position:absolute;left:50%;top:50%;transform:translate(-50%,-50%);' +
			'background:#f0f0f0;border:1px solid #666;box-shadow:2px 2px 8px #666">' +
			'<div style="background:#0a246a;color:#fff;font:bold 12px sans-serif;padding:3px 6px">' +
			'<b style="float:right;cursor:pointer">&times;</b><span></span></div>' +
			'<iframe frameborder=0 style="display:block;width:900px;height:0"></iframe></div>';
		caption = overlay.getElementsByTagName('span')[0];
		caption.appendChild(document.createTextNode(args.title || editor._popupTitle(name, !!args.el)));
		caption.previousSibling.onclick = function () {
			editor.closePopup();
		};
		document.body.appendChild(overlay);
		frame = overlay.getElementsByTagName('iframe')[0];
		if (module) {
			editor._loadModule(module, function (text) {
				module = text.replace(/^[\s\S]*?<script[^>]*>|<\/script>\s*$/g, '');
				start();
			});
		}
		frame.onload = function () {
			var pageDocument = frame.contentWindow.document, styleSheet = pageDocument.createElement('link');
			styleSheet.rel = 'stylesheet';
			styleSheet.href = editor._images[12];
			styleSheet.onload = styleSheet.onerror = start;
			pageDocument.getElementsByTagName('head')[0].appendChild(styleSheet);
		};
		frame.src = url;

		// Runs once the page, its style sheet and the module text are all there.
		function start() {
			var dialogWindow = frame.contentWindow, pageDocument = dialogWindow.document, body = pageDocument.body, okButton, script;
			if (--waiting) return;
			addPageHelpers(editor, dialogWindow, args);
			if (!dialogWindow.$('cancel')) {
				body.insertAdjacentHTML('beforeend', '<p style="text-align:right">' +
					'<input type=button id=ok value=OK> <input type=button id=cancel value=Cancel></p>');
			}
			dialogWindow.$('cancel').onclick = function () {
				editor.closePopup();
			};
			okButton = dialogWindow.$('ok');
			if (okButton) {
				okButton.onclick = function () {
					if (dialogWindow.onOk() !== false) editor.closePopup();
				};
			}
			if (module) {
				script = pageDocument.createElement('script');
				script.text = module;
				body.appendChild(script);
			}
			if (dialogWindow.init) dialogWindow.init();
			frame.style.width = body.offsetWidth + 'px';
			frame.style.height = body.offsetHeight + 'px';
		}
	};

	HTMLEditor.prototype._selEl = function (tag, searchUp) {
		var element = this.getSelectedElement();
		while (searchUp && element && element.tagName != tag && element.parentNode) {
			element = element.parentNode;
		}
		return element && element.tagName == tag ? element : null;
	};

	HTMLEditor.prototype.createLink = dialogCommand('url_link', 'urlProperties', 'A', true, isLink);
	HTMLEditor.prototype.insertTable = dialogCommand('table', 'tableProperties', 'TABLE');
	HTMLEditor.prototype.cellProperties = dialogCommand('cell', 'cellProperties', 'TD', true);
	HTMLEditor.prototype.insertIMG = dialogCommand('image_pr', 'imageProperties', 'IMG');
	HTMLEditor.prototype.insertFlash = dialogCommand('flash_pr', 'flashProperties', 'EMBED', false, isFlash);
	HTMLEditor.prototype.insertMedia = dialogCommand('media_pr', 'mediaProperties', 'EMBED', false, isMedia);
	HTMLEditor.prototype.insertDiv = dialogCommand('div', null, 'DIV');
	HTMLEditor.prototype.insertForm = dialogCommand('form', null, 'FORM');
	HTMLEditor.prototype.insertAnchor = dialogCommand('anchor', 'insertAnchor', 'A', true, isAnchor);
	HTMLEditor.prototype.insertPlaceHolder = dialogCommand('placeHolder', 'insertPlaceHolder', 'SPAN', true, isPlaceHolder);
	HTMLEditor.prototype.insertIcon = dialogCommand('icons', 'insertIcon');
	HTMLEditor.prototype.insertSpec = dialogCommand('spec', 'insertSpec');
	HTMLEditor.prototype.pasteText = dialogCommand('PastePlain', 'mozPastePlain');
	HTMLEditor.prototype.spellCheck = dialogCommand('spellCheck', 'spellCheck');
	HTMLEditor.prototype.inputProperties = dialogCommand('input', null, 'INPUT');
	for (i = 0; i < inputNames.length; i++) {
		addInputCommand(inputNames[i]);
	}

	HTMLEditor.prototype.customPopup = function (url, title) {
		this._popup('__customPopup', '_customPopup', { url: url, title: title });
	};

	HTMLEditor.prototype.foreColor = colorCommand('foreColor', '_foreColor');
	HTMLEditor.prototype.backColor = colorCommand('hiliteColor', '_backColor');

	addPropertiesItem('linkProperties', 'A', 'createLink', isLink);
	addMenuItem('removeLink', 'A', removeLink, isLink, false);
	addPropertiesItem('anchorProperties', 'A', 'insertAnchor', isAnchor);
	addPropertiesItem('imageProperties', 'IMG', 'insertIMG');
	addPropertiesItem('flashProperties', 'EMBED', 'insertFlash', isFlash);
	addPropertiesItem('mediaProperties', 'EMBED', 'insertMedia', isMedia);
	addPropertiesItem('placeHolderProperties', 'SPAN', 'insertPlaceHolder', isPlaceHolder);
	addPropertiesItem('divProperties', 'DIV', 'insertDiv');
	addPropertiesItem('formProperties', 'FORM', 'insertForm');
	addPropertiesItem('inputProperties', 'INPUT', 'inputProperties');
	addPropertiesItem('tableProperties', 'TABLE', 'insertTable');
	addPropertiesItem('cellProperties', 'TD', 'cellProperties');
	addMenuItem('insertRowBefore', 'TD', tableCommand(function (row) {
		row.parentNode.insertBefore(emptyRowLike(row), row);
	}), null, true);
	addMenuItem('insertRowAfter', 'TD', tableCommand(function (row) {
		row.parentNode.insertBefore(emptyRowLike(row), row.nextSibling);
	}), null, false);
	addMenuItem('deleteRow', 'TD', tableCommand(function (row) {
		row.parentNode.removeChild(row);
	}), null, false);
	addMenuItem('insertColumnBefore', 'TD', tableCommand(function (row, table, cellIndex) {
		changeColumns(table, cellIndex, 'insertBefore');
	}), null, false);
	addMenuItem('insertColumnAfter', 'TD', tableCommand(function (row, table, cellIndex) {
		changeColumns(table, cellIndex, 'insertAfter');
	}), null, false);
	addMenuItem('deleteColumn', 'TD', tableCommand(function (row, table, cellIndex) {
		changeColumns(table, cellIndex, 'delete');
	}), null, false);

	// The helpers a dialog page calls (see the comment above).
	function addPageHelpers(editor, dialogWindow, args) {
		var pageDocument = dialogWindow.document;

		function byId(id) {
			return pageDocument.getElementById(id);
		}

		dialogWindow.$ = byId;
		dialogWindow.E = editor;
		dialogWindow.A = args;
		dialogWindow.cur = null;
		dialogWindow.off = function () {
			var i, field, cell;
			for (i = 0; i < arguments.length; i++) {
				field = cell = byId(arguments[i]);
				if (!field) continue;
				if (field.type == 'button') cell = null;
				while (cell && cell.tagName != 'TD') {
					cell = cell.parentElement;
				}
				if (cell) {
					field = cell;
					if (cell.previousElementSibling) cell.previousElementSibling.style.display = 'none';
				}
				field.style.display = 'none';
			}
		};
		dialogWindow.en = function (enabled, fields) {
			var key;
			if (!enabled) return;
			for (key in fields) {
				if (enabled[key] === false) dialogWindow.off(fields[key]);
			}
		};
		dialogWindow.fill = function (values) {
			var id, field;
			for (id in values) {
				field = byId(id);
				if (!field) continue;
				if (field.type == 'checkbox') {
					field.checked = !!values[id];
				} else {
					field.value = values[id] == null ? '' : values[id];
				}
			}
		};
		dialogWindow.val = function (id) {
			var field = byId(id);
			return field.type == 'checkbox' ? field.checked : field.value.replace(/^\s+|\s+$/g, '');
		};
		dialogWindow.el = function (tag) {
			if (args.el) {
				editor._undoSave();
				return args.el;
			}
			return editor.getDocument().createElement(tag);
		};
		dialogWindow.put = function (element) {
			if (!args.el) insertElement(editor, element);
		};
		dialogWindow.at = function (element, attribute, value) {
			if (value === '' || value == null || value === false) {
				element.removeAttribute(attribute);
			} else {
				element.setAttribute(attribute, value === true ? attribute : value);
			}
		};
		dialogWindow.attrs = function (element, ids, set) {
			var i, values;
			for (i = 0; i < ids.length; i++) {
				if (set) {
					dialogWindow.at(element, ids[i], dialogWindow.val(ids[i]));
				} else {
					values = {};
					values[ids[i]] = byId(ids[i]).type == 'checkbox' ? element.hasAttribute(ids[i]) : element.getAttribute(ids[i]);
					dialogWindow.fill(values);
				}
			}
		};
		dialogWindow.px = function (value) {
			return /^\d+$/.test(value) ? value + 'px' : value;
		};
		dialogWindow.styles = function (style, properties, set) {
			var id;
			for (id in properties) {
				if (set) {
					style[properties[id]] = dialogWindow.px(dialogWindow.val(id));
				} else {
					byId(id).value = style[properties[id]];
				}
			}
		};
		dialogWindow.esc = function (text) {
			return String(text).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;');
		};
		dialogWindow.selHTML = function () {
			var range = editor._savedRange, holder = editor.getDocument().createElement('div');
			if (!range || range.collapsed) return '';
			holder.appendChild(range.cloneContents());
			return holder.innerHTML;
		};
		dialogWindow.path = function (url) {
			var link = document.createElement('a');
			link.href = url;
			return link.pathname + link.search;
		};
		dialogWindow.color = function (id) {
			editor._popup('__color', '_selectColor', {
				v: byId(id).value,
				cb: function (color) {
					byId(id).value = color;
				}
			});
		};
		dialogWindow.browse = function (kind, id) {
			editor._popup('__' + kind + 'Brows', '_' + kind + 'Brows', {
				cb: function (url) {
					byId(id).value = url;
					if (byId(id).onchange) byId(id).onchange();
				}
			});
		};
		dialogWindow.bg = function (id, background) {
			background.url = dialogWindow.val(id);
			editor._popup('__bgImage_pr', '_bgImageProperties', {
				bg: background,
				cb: function () {
					byId(id).value = background.url;
				}
			});
		};
		dialogWindow.bgGet = function (style) {
			style = style || {};
			return {
				url: (style.backgroundImage || '').replace(/^url\(["']?|["']?\)$/g, ''),
				repeat: style.backgroundRepeat || '',
				attachment: style.backgroundAttachment || '',
				position: style.backgroundPosition || ''
			};
		};
		dialogWindow.bgSet = function (style, background) {
			style.backgroundImage = background.url ? 'url("' + background.url + '")' : '';
			style.backgroundRepeat = background.repeat;
			style.backgroundAttachment = background.attachment;
			style.backgroundPosition = background.position;
		};
		dialogWindow.item = function (html) {
			var item = pageDocument.createElement('span');
			item.innerHTML = html;
			item.style.cssText = 'display:inline-block;min-width:20px;min-height:16px;text-align:center;' +
				'border:1px solid #ccc;margin:1px;padding:2px;cursor:pointer;background:#fff';
			item.onclick = function () {
				if (dialogWindow.cur) dialogWindow.cur.style.borderColor = '#ccc';
				dialogWindow.cur = item;
				item.style.borderColor = '#00f';
			};
			item.ondblclick = function () {
				item.onclick();
				byId('ok').click();
			};
			return item;
		};
		dialogWindow.list = function (url, isImage) {
			var request = new XMLHttpRequest();
			request.open('GET', url);
			request.responseType = 'document';
			request.onload = function () {
				var links = request.response.querySelectorAll('a[href],img[src]'), i, path, html, item;
				for (i = 0; i < links.length; i++) {
					path = dialogWindow.path(links[i].href || links[i].src);
					html = isImage ? '<img src="' + dialogWindow.esc(path) + '" style="max-width:80px;max-height:80px">' : dialogWindow.esc(path);
					item = dialogWindow.item(html);
					item.title = path;
					item.url = path;
					if (!isImage) item.style.display = 'block';
					byId('list').appendChild(item);
				}
			};
			request.send();
			dialogWindow.onOk = function () {
				if (!dialogWindow.cur) return false;
				args.cb(dialogWindow.cur.url);
			};
		};
	}

	// Puts a new element at the restored selection. A table, div or form goes between the two halves of the paragraph
	// (or heading, pre, address) it is put in; a half left empty is dropped.
	function insertElement(editor, element) {
		var editorDocument = editor.getDocument(), range, block, tailRange, tail, isBlock = /^(DIV|FORM|TABLE)$/.test(element.tagName);
		editor._restoreSel();
		editor._savedRange = null;
		editor._undoSave();
		range = editor.getRange();
		if (!range) {
			editorDocument.body.appendChild(element);
		} else {
			range.deleteContents();
			block = range.startContainer;
			while (isBlock && block != editorDocument.body && !/^(P|H\d|PRE|ADDRESS)$/.test(block.nodeName)) {
				block = block.parentNode;
			}
			if (!isBlock || block == editorDocument.body) {
				range.insertNode(element);
			} else {
				tailRange = editorDocument.createRange();
				tailRange.setStart(range.startContainer, range.startOffset);
				tailRange.setEndAfter(block);
				block.parentNode.insertBefore(element, block.nextSibling);
				tail = tailRange.extractContents();
				if (!isBlank(tail)) block.parentNode.insertBefore(tail, element.nextSibling);
				if (isBlank(block)) block.parentNode.removeChild(block);
			}
			range = editorDocument.createRange();
			range.setStartAfter(element);
			editor._select(range);
		}
		editor._upd();
	}

	function isBlank(node) {
		return !node.textContent && !node.querySelector('img,embed,object,iframe,input,select,textarea');
	}

	// A command opening the dialog page __<page> with the module _<module>, on the element given (from the context
	// menu) or the <tag> selected (or around the selection when searchUp); check tells such an element from others.
	function dialogCommand(page, module, tag, searchUp, check, inputType) {
		return function (element) {
			if (!(element && element.ownerDocument == this.getDocument())) {
				element = this._selEl(tag, searchUp);
			}
			if (element && check && !check(element)) element = null;
			this._popup('__' + page, module && '_' + module, { el: element, type: inputType });
		};
	}

	function addInputCommand(name) {
		var inputType = name == 'TextBox' ? 'text' : name.toLowerCase();
		HTMLEditor.prototype['insert' + name] = dialogCommand('input', null, 'INPUT', false, function (input) {
			return input.type == inputType;
		}, inputType);
	}

	function isFlash(embed) {
		return /flash/i.test(embed.type);
	}

	function isMedia(embed) {
		return !isFlash(embed);
	}

	function isLink(link) {
		return link.hasAttribute('href');
	}

	function isAnchor(link) {
		return !isLink(link) && link.name;
	}

	function isPlaceHolder(span) {
		return /(^| )ed_placeholder( |$)/.test(span.className);
	}

	// A command picking a colour in __color: the one last chosen (kept in the editor's property) is offered first.
	function colorCommand(command, lastColorProperty) {
		return function () {
			var editor = this;
			editor._popup('__color', '_selectColor', {
				v: editor[lastColorProperty],
				cb: function (color) {
					editor[lastColorProperty] = color;
					editor._restoreSel();
					editor._undoSave();
					editor.getDocument().execCommand(command, false, color);
				}
			});
		};
	}

	function addMenuItem(name, tag, command, check, separatorBefore) {
		HTMLEditor._defMenu.push([tag, command, name, separatorBefore, true, check ? function (editor, element) {
			return check(element);
		} : null, true, name]);
	}

	function addPropertiesItem(name, tag, method, check) {
		addMenuItem(name, tag, function (editor, element) {
			editor[method](element);
		}, check, true);
	}

	function removeLink(editor, link) {
		editor._undoSave();
		while (link.firstChild) {
			link.parentNode.insertBefore(link.firstChild, link);
		}
		link.parentNode.removeChild(link);
	}

	function emptyRowLike(row) {
		var newRow = row.cloneNode(true), i;
		for (i = 0; i < newRow.cells.length; i++) {
			newRow.cells[i].innerHTML = '&nbsp;';
		}
		return newRow;
	}

	// change: 'insertBefore' or 'insertAfter' the column of cellIndex, or 'delete' it.
	function changeColumns(table, cellIndex, change) {
		var i, row;
		for (i = 0; i < table.rows.length; i++) {
			row = table.rows[i];
			if (change == 'delete') {
				if (row.cells[cellIndex]) row.deleteCell(cellIndex);
			} else {
				row.insertCell(Math.min(cellIndex + (change == 'insertAfter' ? 1 : 0), row.cells.length)).innerHTML = '&nbsp;';
			}
		}
	}

	// A context-menu command on a cell: change(row, table, cellIndex) after an undo step.
	function tableCommand(change) {
		return function (editor, cell) {
			var row = cell.parentNode, table = row;
			while (table.tagName != 'TABLE') {
				table = table.parentNode;
			}
			editor._undoSave();
			change(row, table, cell.cellIndex);
		};
	}
})();
