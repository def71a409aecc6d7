/* HTML editor client: one HTMLEditor per editor on the page, created and started by the script the server writes. */
function HTMLEditor(id, previousEditor, panelId, a, b, modules, images) {
	var defaultMenu = HTMLEditor._defMenu;
	var i;
	if (previousEditor && previousEditor._dispose) previousEditor._dispose();
	this._modules = modules || [];
	this._images = images || [];
	this._mode = 'html';
	this._undo = [];
	this._redo = [];
	this.keyboardEnabled = true;
	this.defaultTable = {};
	this.main_alerts = [];
	this.popup_headers = [];
	this._ContextMenu = [];
	for (i = 0; i < defaultMenu.length; i++) {
		this._ContextMenu.push(defaultMenu[i].slice());
	}
	this.scriptVersion = document.execCommand && 'designMode' in document ? this._modules[0] : 'notsupported';
	this._textArea = document.getElementById(panelId);
	if (this._textArea && this.scriptVersion != 'notsupported') {
		HTMLEditor._CUROBJ_ = this;
		HTMLEditor._all[id] = this;
	}
}
HTMLEditor._CUROBJ_ = null;
HTMLEditor._all = {};
HTMLEditor._moduleCache = {};
HTMLEditor.is_Safari = /safari/i.test(navigator.userAgent) && !/chrom/i.test(navigator.userAgent);
HTMLEditor.placeHolderSel = '.ed_placeholder';
HTMLEditor._names = ('_tableProperties _cellProperties _imageProperties _flashProperties _mediaProperties _bgImageProperties _mozPastePlain ' +
	'_selectColor _clearStyles _urlProperties _insertIcon _insertAnchor _insertPlaceHolder _insertSpec _imageBrows _flashBrows _mediaBrows ' +
	'_urlBrows _spellCheck _customPopup __anchor __bgImage_pr __cell __color __customPopup __div __flash_pr __flashBrows __form __icons ' +
	'__image_pr __imageBrows __input __media_pr __mediaBrows __PastePlain __placeHolder __spec __spellCheck __table __url_link __urlBrows').split(' ');
HTMLEditor._stopEvent = function (event) {
	event = event || window.event;
	if (event) {
		if (event.preventDefault) {
			event.preventDefault();
			event.stopPropagation();
		} else {
			event.cancelBubble = true;
			event.returnValue = false;
		}
	}
	return false;
};
HTMLEditor.getSelParent = function (editor) {
	return editor.getRange() ? editor.getSelectedElement() : editor.getDocument().body;
};
// Context-menu entries: [TAG or '*', fn(editor, element), title, separatorBefore, enabled, check(editor, element) or null, builtIn, name].
// Each editor copies this list; _context_menu_loc sets the titles by name.
HTMLEditor._defMenu = [];
// The start script checks that this getter exists; it returns the client object of a server id.
function oboutGetEditor(id) {
	return HTMLEditor._all[id] || window['obj_' + id] || null;
}

(function () {
	var stopEvent = HTMLEditor._stopEvent;
	var toggleCommands = {
		bold: 'bold',
		italic: 'italic',
		underline: 'underline',
		strikeThrough: 'strikeThrough',
		subScript: 'subscript',
		superScript: 'superscript'
	};
	var methodCommands = {
		justifyLeft: ['justifyLeft'],
		justifyCenter: ['justifyCenter'],
		justifyRight: ['justifyRight'],
		justifyFull: ['justifyFull'],
		decreaseIndent: ['outdent'],
		increaseIndent: ['indent'],
		insertHR: ['insertHorizontalRule'],
		selectAll: ['selectAll']
	};
	var formatCommands = ['bold', 'italic', 'underline', 'strikeThrough', 'subscript', 'superscript'];
	var clipboardCommands = ['cut', 'copy', 'paste'];
	var name, i;

	function encodeContent(html) {
		return html.replace(/&/g, '&amp;').replace(/"/g, '&quot;').replace(/</g, '&lt;').replace(/>/g, '&gt;');
	}

	function nodeLength(node) {
		return node.nodeType == 3 ? node.length : node.childNodes.length;
	}

	// Moves each end of the range that stands at the start or the end of an element up to that element's side, so
	// that extracting the range leaves no empty copy of the element behind; block stops it.
	function raiseBoundaries(range, block) {
		var node;
		while ((node = range.startContainer) != block && (range.startOffset == 0 || range.startOffset == nodeLength(node))) {
			if (range.startOffset == 0) range.setStartBefore(node);
			else range.setStartAfter(node);
		}
		while ((node = range.endContainer) != block && (range.endOffset == 0 || range.endOffset == nodeLength(node))) {
			if (range.endOffset == 0) range.setEndBefore(node);
			else range.setEndAfter(node);
		}
	}

	function showButtonState(button, active) {
		if (button.getAttribute('active_src')) button.src = button.getAttribute(active ? 'active_src' : 'passive_src');
		else button.style.opacity = active ? 0.7 : '';
	}

	function defineCommand(name, command, value) {
		HTMLEditor.prototype[name] = function () {
			this._exec(command, value);
		};
	}

	function defineCommandState(name, command) {
		HTMLEditor.prototype[name + 'State'] = function () {
			try {
				return this._mode == 'html' && this.getDocument().queryCommandState(command);
			} catch (e) {
				return false;
			}
		};
	}

	function defineFlag(name, flag) {
		HTMLEditor.prototype[name] = function () {
			this[flag] = !this[flag];
			this._styles();
			this._upd();
		};
		HTMLEditor.prototype[name + 'State'] = function () {
			return !!this[flag];
		};
	}

	function clipboardMenuItem(command) {
		return ['*', function (editor) {
			editor[command]();
		}, command, false, true, null, true, command];
	}

	for (name in toggleCommands) {
		defineCommand(name, toggleCommands[name]);
		defineCommandState(name, toggleCommands[name]);
	}
	for (name in methodCommands) {
		defineCommand(name, methodCommands[name][0], methodCommands[name][1]);
	}
	defineFlag('anchorsOn', 'showAnchors');
	defineFlag('placeHoldersOn', 'showPlaceHolders');
	for (i = 0; i < clipboardCommands.length; i++) {
		HTMLEditor._defMenu.push(clipboardMenuItem(clipboardCommands[i]));
	}

	HTMLEditor.prototype.getDocument = function () {
		try {
			return this._iframe.contentWindow.document;
		} catch (e) {
			return null;
		}
	};

	HTMLEditor.prototype.getRange = function () {
		var doc = this.getDocument();
		var selection = doc && doc.getSelection();
		return selection && selection.rangeCount ? selection.getRangeAt(0) : null;
	};

	HTMLEditor.prototype.getSelectedElement = function () {
		var range = this.getRange();
		var node, child;
		if (!range) return null;
		node = range.startContainer;
		child = node.childNodes && node.childNodes[range.startOffset];
		if (node == range.endContainer && child && child.nodeType == 1 && range.endOffset - range.startOffset == 1) return child;
		node = range.commonAncestorContainer;
		return node.nodeType == 1 ? node : node.parentNode;
	};

	// Puts the children of element in its place.
	HTMLEditor.prototype._unwrap = function (element) {
		var parent = element.parentNode;
		while (element.firstChild) {
			parent.insertBefore(element.firstChild, element);
		}
		parent.removeChild(element);
	};

	HTMLEditor.prototype._saveSel = function () {
		var range = this.getRange();
		this._savedRange = range ? range.cloneRange() : null;
	};

	HTMLEditor.prototype._restoreSel = function () {
		var range = this._savedRange;
		var selection;
		this.focusEditor();
		if (range) {
			selection = this.getDocument().getSelection();
			selection.removeAllRanges();
			selection.addRange(range);
		}
	};

	HTMLEditor.prototype._select = function (range) {
		var selection = this.getDocument().getSelection();
		selection.removeAllRanges();
		selection.addRange(range);
	};

	HTMLEditor.prototype._caret = function (toStart) {
		var doc = this.getDocument();
		var range = doc.createRange();
		range.selectNodeContents(doc.body);
		range.collapse(!!toStart);
		this._select(range);
	};

	HTMLEditor.prototype.insertHTML = function (html) {
		if (this._savedRange) this._restoreSel();
		else this.focusEditor();
		this._savedRange = null;
		this._undoSave();
		this.getDocument().execCommand('insertHTML', false, html);
		this._upd();
	};

	HTMLEditor.prototype._undoSave = function () {
		var doc = this.getDocument();
		var undoList = this._undo;
		var html;
		if (!doc || !doc.body) return;
		html = doc.body.innerHTML;
		if (undoList[undoList.length - 1] != html) undoList.push(html);
		if (undoList.length > 50) undoList.shift();
		this._redo = [];
	};

	HTMLEditor.prototype._undoRedo = function (fromList, toList) {
		var doc = this.getDocument();
		var html;
		if (this._mode != 'html') return;
		html = doc.body.innerHTML;
		while (fromList.length && fromList[fromList.length - 1] == html) {
			fromList.pop();
		}
		if (!fromList.length) return;
		toList.push(html);
		doc.body.innerHTML = fromList.pop();
		this._caret();
		this._upd();
	};

	HTMLEditor.prototype.undo = function () {
		this._undoRedo(this._undo, this._redo);
	};

	HTMLEditor.prototype.redo = function () {
		this._undoRedo(this._redo, this._undo);
	};

	HTMLEditor.prototype._exec = function (command, value) {
		var doc = this.getDocument();
		var result;
		if (this._mode != 'html') return false;
		this.focusEditor();
		this._undoSave();
		try {
			result = value == null ? doc.execCommand(command) : doc.execCommand(command, false, value);
		} catch (e) {
		}
		this._upd();
		return result;
	};

	HTMLEditor.prototype._find = function (list, name, key) {
		for (var i = 0; list && i < list.length; i++) {
			if (list[i].name == name) return list[i][key];
		}
		return name;
	};

	HTMLEditor.prototype._alertText = function (name) {
		return this._find(this.main_alerts, name, 'message');
	};

	HTMLEditor.prototype._popupTitle = function (name, edit) {
		return this._find(this.popup_headers, name, edit ? 'message' : 'title');
	};

	HTMLEditor.prototype._alert = function (name) {
		alert(this._alertText(name));
	};

	HTMLEditor.prototype._modUrl = function (name) {
		return this._modules[HTMLEditor._names.indexOf(name) + 1];
	};

	HTMLEditor.prototype._loadModule = function (name, callback) {
		var cache = HTMLEditor._moduleCache;
		var request;
		if (cache[name] != null) return callback(cache[name]);
		request = new XMLHttpRequest();
		request.open('GET', this._modUrl(name), true);
		request.onreadystatechange = function () {
			if (request.readyState != 4) return;
			if (request.status == 200) cache[name] = request.responseText;
			callback(request.status == 200 ? request.responseText : '');
		};
		request.send(null);
	};

	HTMLEditor.prototype._field = function (name) {
		return document.getElementsByName(name)[0];
	};

	HTMLEditor.prototype._form = function () {
		return this._textArea.form || document.forms[0];
	};

	HTMLEditor.prototype._stopEvent = function (event) {
		return stopEvent(event);
	};

	HTMLEditor.prototype._butOver = HTMLEditor.prototype._butDown = function (button) {
		showButtonState(button, true);
	};

	HTMLEditor.prototype._butOut = HTMLEditor.prototype._butUp = function (button) {
		showButtonState(button, button.getAttribute('but_status') == '_a');
	};

	HTMLEditor.prototype._butState = function (buttonId, stateFunction) {
		var button = document.getElementById(buttonId);
		var active = !!stateFunction.call(this);
		if (button) {
			button.setAttribute('but_status', active ? '_a' : '_n');
			showButtonState(button, active);
		}
	};

	HTMLEditor.prototype.openWait = function () {
		var editor = this;
		var panel = editor._textArea && editor._textArea.parentNode;
		var wait;
		if (!panel || editor._wait || !(editor._AjaxWait || editor._pleaseWait)) return;
		wait = editor._wait = document.createElement('div');
		wait.style.cssText = 'position:absolute;left:0;top:0;right:0;bottom:0;z-index:9999;background:#fff;opacity:.85;text-align:center;padding-top:40px;font:12px tahoma,arial';
		wait.innerHTML = (editor._AjaxWait ? '<img src="' + editor._images[6] + '" alt=""> ' : '') + (editor._pleaseWait ? editor._alertText('pleaseWait') : '');
		panel.style.position = 'relative';
		panel.appendChild(wait);
	};

	HTMLEditor.prototype._closeWait = function () {
		var wait = this._wait;
		if (wait && wait.parentNode) wait.parentNode.removeChild(wait);
		this._wait = null;
	};

	HTMLEditor.prototype._prepareHTML = function (orgField) {
		if (!orgField) return '';
		return orgField.value.replace(/\\\\n|\\n/g, function (escape) {
			return escape.length > 2 ? '\\n' : '\n';
		});
	};

	HTMLEditor.prototype.activate = function () {
		var editor = this;
		var textArea = editor._textArea;
		var frame, doc, field, scroll;
		try {
			if (editor._disposed || !textArea) return;
			frame = editor._iframe = document.createElement('iframe');
			frame.frameBorder = 0;
			frame.style.height = textArea.style.height;
			if (editor.ignoreTab) frame.tabIndex = textArea.tabIndex = -1;
			else if (editor._TabIndex > 0) frame.tabIndex = textArea.tabIndex = editor._TabIndex;
			textArea.parentNode.insertBefore(frame, textArea);
			textArea.style.display = 'none';
			textArea.style.visibility = '';
			doc = frame.contentWindow.document;
			doc.open();
			doc.write('<!DOCTYPE html><html><head></head><body></body></html>');
			doc.close();
			editor._setBody(editor.InitialCleanUp ? editor._cleanWord(textArea.value) : textArea.value);
			if (editor.rtlSet) doc.body.dir = 'rtl';
			editor._design();
			try {
				doc.execCommand('defaultParagraphSeparator', false, 'p');
				doc.execCommand('styleWithCSS', false, false);
			} catch (e) {
			}
			editor._events(doc, frame.contentWindow);
			editor._org = editor._last = editor._html();
			field = editor._field(editor.clientID);
			if (field) field.value = encodeContent(editor._org);
			editor.isActivated = true;
			if (editor._ModeHTML || editor._PreviewOnInit) {
				editor.chMode(editor._ModeHTML ? 'text' : 'preview');
			} else if (editor._autoFocus) {
				scroll = [window.pageXOffset, window.pageYOffset];
				editor.focusEditor();
				editor._caret(editor._StartEnd);
				if (!editor.scrollIntoView) window.scrollTo(scroll[0], scroll[1]);
			}
			if (editor.scrollIntoView) document.getElementById(editor.mainDivId).scrollIntoView();
			editor._upd();
		} finally {
			editor._closeWait();
			HTMLEditor._CUROBJ_ = null;
		}
	};

	HTMLEditor.prototype._events = function (doc, frameWindow) {
		var editor = this;
		var textArea = editor._textArea;
		var updateEvents = ['keyup', 'mouseup', 'input', 'selectionchange'];
		var dropEvents = ['drop', 'dragover'];
		var i;
		function listen(target, eventName, handler) {
			target.addEventListener(eventName, handler, false);
		}
		function update() {
			editor._upd();
		}
		function key(event) {
			editor._key(event);
		}
		function stopWhen(flag) {
			return function (event) {
				if (editor[flag]) stopEvent(event);
			};
		}
		function focused() {
			editor._wasFocused = true;
		}
		listen(doc, 'keydown', key);
		listen(textArea, 'keydown', key);
		for (i = 0; i < updateEvents.length; i++) {
			listen(doc, updateEvents[i], update);
		}
		listen(doc, 'mousedown', function () {
			editor._hideMenu();
			focused();
		});
		listen(document, 'mousedown', function () {
			editor._hideMenu();
		});
		listen(frameWindow, 'focus', focused);
		listen(textArea, 'focus', focused);
		listen(doc, 'contextmenu', function (event) {
			if (editor._showMenu(event.target, event.clientX, event.clientY)) stopEvent(event);
		});
		listen(doc, 'paste', function (event) {
			editor._paste(event);
		});
		listen(textArea, 'paste', stopWhen('_NoPaste'));
		for (i = 0; i < dropEvents.length; i++) {
			listen(doc, dropEvents[i], stopWhen('_NoDrop'));
			listen(textArea, dropEvents[i], stopWhen('_NoDrop'));
		}
	};

	// Hot keys are [fn(editor, event), character or null, alt, shift, ctrl]; one with no character runs on any key but a
	// modifier alone.
	HTMLEditor.prototype._key = function (event) {
		var editor = this;
		var hotKeys = editor._hotkeys;
		var key = (event.key || '').toLowerCase();
		var modifierOnly = /^(control|shift|alt|meta)$/.test(key);
		var withControl, i;
		for (i = 0; hotKeys && i < hotKeys.length; i++) {
			if ((hotKeys[i][1] == null ? !modifierOnly : hotKeys[i][1] == key) && !hotKeys[i][2] == !event.altKey && !hotKeys[i][3] == !event.shiftKey && !hotKeys[i][4] == !event.ctrlKey) {
				stopEvent(event);
				hotKeys[i][0](editor, event);
				return;
			}
		}
		if (!editor.keyboardEnabled) return stopEvent(event);
		if (editor._mode != 'html' || event.target == editor._textArea || modifierOnly) return;
		withControl = event.ctrlKey || event.metaKey;
		if (event.keyCode == 9) {
			stopEvent(event);
			if (!editor.suppressTab) editor.insertHTML('&nbsp;&nbsp;&nbsp; ');
		} else if (withControl && (key == 'z' || key == 'y')) {
			stopEvent(event);
			if (key == 'y' || event.shiftKey) editor.redo();
			else editor.undo();
		} else {
			if (withControl || event.keyCode == 13 || new Date() - (editor._lastKeyTime || 0) > 1000) editor._undoSave();
			editor._lastKeyTime = new Date();
		}
	};

	HTMLEditor.prototype._paste = function (event) {
		var editor = this;
		var html = event.clipboardData && event.clipboardData.getData('text/html');
		if (editor._NoPaste) return stopEvent(event);
		if (html && (editor._wordPaste || /urn:schemas-microsoft-com|mso-|class=["']?Mso/i.test(html))) {
			stopEvent(event);
			editor.insertHTML(editor._cleanWord(html, true));
		} else {
			editor._undoSave();
		}
		editor._wordPaste = false;
	};

	// Removes what Word adds to HTML: comments, conditional and XML blocks, namespaced tags (o:p), meta and link tags,
	// Mso classes, lang attributes and mso- styles, in either quotes; wholePage takes the body of a whole page.
	HTMLEditor.prototype._cleanWord = function (html, wholePage) {
		if (wholePage) html = html.replace(/^[\s\S]*<body[^>]*>|<\/body>[\s\S]*$/gi, '');
		return html.replace(/<!--[\s\S]*?-->|<!\[[^\]]*\]>|<xml[^>]*>[\s\S]*?<\/xml>|<\/?(\w+:\w+|meta|link)(\s[^>]*)?>/gi, '')
			.replace(/\sclass=(["']?)Mso[^"'\s>]*\1|\slang=(["']?)[^"'\s>]*\2/gi, '')
			.replace(/\sstyle=(["'])([\s\S]*?)\1/gi, function (attribute, quote, style) {
				style = style.replace(/(^|;)\s*mso-[^;]*/gi, '').replace(/^[\s;]+/, '');
				return style ? ' style=' + quote + style + quote : '';
			})
			.replace(/<span\s*>([\s\S]*?)<\/span>/gi, '$1');
	};

	HTMLEditor.prototype._setBody = function (html) {
		var doc = this.getDocument();
		if (this.fullHTML && /<html/i.test(html)) doc.documentElement.innerHTML = html.replace(/^[\s\S]*?<html[^>]*>|<\/html>[\s\S]*$/gi, '');
		else doc.body.innerHTML = html;
		this._styles();
	};

	// The editor's own style and link elements in the iframe's head carry data-he: 1 for the content's styles, d for
	// those of design mode only (left out of Preview and of the preview window).
	HTMLEditor.prototype._styles = function () {
		var editor = this;
		var doc = editor.getDocument();
		var head = doc && doc.getElementsByTagName('head')[0];
		var images = editor._images;
		var cssFiles = editor._addCssFiles || [];
		var bodyStyle = '';
		var added, i;
		function add(tagName, value, kind) {
			var element;
			if (!value) return;
			element = doc.createElement(tagName);
			element.setAttribute('data-he', kind || 1);
			if (tagName == 'link') {
				element.rel = 'stylesheet';
				element.href = value;
			} else {
				element.textContent = value;
			}
			head.appendChild(element);
		}
		function markRule(shown, selector, imageUrl) {
			return shown ? selector + '{padding-left:14px;background:url("' + imageUrl + '") no-repeat 0 50%}' : '';
		}
		if (!head) return;
		added = head.querySelectorAll('[data-he]');
		for (i = 0; i < added.length; i++) {
			added[i].parentNode.removeChild(added[i]);
		}
		if (editor.defaultStyles) {
			add('style', editor.defaultStyles);
		} else {
			add('link', editor._CSSfile);
			add('link', images[10]);
		}
		for (i = 0; i < cssFiles.length; i++) {
			add('link', cssFiles[i]);
		}
		if (editor._DefaultFontFamily) bodyStyle += 'font-family:' + editor._DefaultFontFamily + ';';
		if (editor._DefaultFontSize) bodyStyle += 'font-size:' + editor._DefaultFontSize + ';';
		add('style', bodyStyle && 'body{' + bodyStyle + '}');
		if (editor._mode == 'html') {
			add('link', images[11], 'd');
			add('style', markRule(editor.showAnchors, 'a[name]:not([href])', images[0]) + markRule(editor.showPlaceHolders, HTMLEditor.placeHolderSel, images[4]), 'd');
		}
	};

	HTMLEditor.prototype._design = function () {
		var doc = this.getDocument();
		doc.designMode = this._mode == 'html' ? 'on' : 'off';
		this._styles();
	};

	// The content as it is posted: the source text in HTML text mode, else the iframe's body (or whole page with
	// fullHTML) less the editor's own styles, with the content settings applied.
	HTMLEditor.prototype._html = function () {
		var editor = this;
		var doc = editor.getDocument();
		var html, page, added, i;
		if (editor._mode == 'text') {
			html = editor._textArea.value;
		} else if (editor.fullHTML) {
			page = doc.documentElement.cloneNode(true);
			added = page.querySelectorAll('[data-he]');
			for (i = 0; i < added.length; i++) {
				added[i].parentNode.removeChild(added[i]);
			}
			html = '<html>' + page.innerHTML + '</html>';
		} else {
			html = doc.body.innerHTML;
		}
		html = html.replace(/\u200b/g, '');
		if (editor.NoScript) {
			html = html.replace(/<script[\s\S]*?<\/script>/gi, '').replace(/\son\w+=("[^"]*"|'[^']*'|[^\s>]*)/gi, '').replace(/(href|src)=(["'])\s*javascript:[^"']*\2/gi, '$1=$2$2');
		}
		if (editor.predicatedTags) html = html.replace(/<(\/?)b(?=[\s>])/gi, '<$1strong').replace(/<(\/?)i(?=[\s>])/gi, '<$1em');
		if (editor.relativeImages) html = html.split('src="' + location.protocol + '//' + location.host).join('src="');
		if (editor.NoUnicode) {
			html = html.replace(/[\ud800-\udbff][\udc00-\udfff]|[\u0080-\uffff]/g, function (character) {
				var code = character.length > 1 ? (character.charCodeAt(0) - 0xd800) * 1024 + character.charCodeAt(1) - 0xdc00 + 0x10000 : character.charCodeAt(0);
				return '&#' + code + ';';
			});
		}
		return /^\s*(<br>|<p><br><\/p>)?\s*$/i.test(html) ? '' : html;
	};

	HTMLEditor.prototype._upd = function () {
		var editor = this;
		clearTimeout(editor._updateTimer);
		editor._updateTimer = setTimeout(function () {
			editor._sync();
		}, 30);
	};

	HTMLEditor.prototype._sync = function () {
		var editor = this;
		var html, field;
		if (editor._disposed || !editor.isActivated) return;
		editor._size();
		if (editor._mode == 'html' && editor.updateToolbar) {
			try {
				editor.updateToolbar();
			} catch (e) {
			}
		}
		html = editor._html();
		if (html == editor._last) return;
		editor._last = html;
		field = editor._field(editor.clientID);
		if (field) field.value = encodeContent(html);
		if (editor.clientValidation) editor._validate();
		if (editor.onClientContentChanged) {
			try {
				editor.onClientContentChanged(editor);
			} catch (e) {
			}
		}
	};

	HTMLEditor.prototype._validate = function () {
		var validators = window.Page_Validators || [];
		var i;
		for (i = 0; i < validators.length; i++) {
			if (validators[i].controltovalidate != this.clientID) continue;
			if (window.ValidatorValidate) {
				ValidatorValidate(validators[i]);
			} else if (window.ValidatorUpdateDisplay) {
				validators[i]._isvalid = validators[i].evaluationfunction(validators[i]);
				ValidatorUpdateDisplay(validators[i], validators[i]._isvalid);
			}
		}
	};

	HTMLEditor.prototype._size = function () {
		var editor = this;
		var mainDiv = document.getElementById(editor.mainDivId);
		if (editor._setRealSize && mainDiv && mainDiv.offsetWidth) {
			editor._setRealSize();
			editor._setRealSize = null;
		}
		if (editor._iframe) editor._iframe.style.height = editor._textArea.style.height;
	};

	HTMLEditor.prototype._dispose = function () {
		var editors = HTMLEditor._all;
		var id;
		this._disposed = true;
		this._hideMenu();
		clearTimeout(this._updateTimer);
		for (id in editors) {
			if (editors[id] == this) delete editors[id];
		}
	};

	HTMLEditor.prototype.mode = function () {
		return this._mode;
	};

	HTMLEditor.prototype.setMode = function (mode, callback) {
		var editor = this;
		var textArea = editor._textArea;
		editor._hideMenu();
		if (editor._iframe && mode != editor._mode) {
			if (mode == 'text') {
				textArea.value = editor._html();
			} else if (editor._mode == 'text') {
				editor._undoSave();
				editor._setBody(textArea.value);
			}
			editor._iframe.style.display = mode == 'text' ? 'none' : '';
			textArea.style.display = mode == 'text' ? '' : 'none';
			editor._mode = mode;
			editor._design();
		}
		editor._waitSetMode = false;
		if (typeof callback == 'function') callback();
	};

	HTMLEditor.prototype.focusEditor = function () {
		this._size();
		this._wasFocused = true;
		try {
			if (this._mode == 'text') this._textArea.focus();
			else this._iframe.contentWindow.focus();
		} catch (e) {
		}
	};

	// True while the page's ASP.NET AJAX request manager is posting back in the background for an UpdatePanel that
	// does not hold this editor.
	function partialPostBackOutside(editor) {
		var manager = window.Sys && Sys.WebForms && Sys.WebForms.PageRequestManager.getInstance();
		var settings = manager && manager._postBackSettings;
		var element;
		if (!settings || !settings.async) return false;
		for (element = editor._textArea; element; element = element.parentNode) {
			if (element.id && manager._updatePanelClientIDs.indexOf(element.id) >= 0) return false;
		}
		return true;
	}

	// Fills the hidden fields before the form posts: submitButton comes from the editor's Submit button, fullPostBack
	// from a Submit or Cancel that posts the whole form; with neither, the form's own submit runs it. Outside the
	// UpdatePanel of a partial postback, AjaxCurrentContent false posts the content the page was served with.
	HTMLEditor.prototype.__submit = function (submitButton, fullPostBack) {
		var editor = this;
		var orgField, postCurrent, html, field, mainDiv;
		if (editor._disposed) return true;
		orgField = editor._field(editor._hiddenContent + '_org');
		postCurrent = editor.isActivated && (submitButton || fullPostBack || editor.AjaxCurrentContent || !partialPostBackOutside(editor));
		html = postCurrent ? editor._html() : editor._prepareHTML(orgField);
		if (orgField) orgField.disabled = true;
		if (!editor._remainLf) html = html.replace(/>\s*\r?\n\s*</g, '><').replace(/\r?\n/g, ' ');
		html = encodeContent(html);
		editor._field(editor._hiddenContent).value = html;
		field = editor._field(editor.clientID);
		if (field) field.value = html;
		field = editor._field('content_changed_' + editor.clientID);
		if (field) field.value = postCurrent && editor._html() != editor._org ? 1 : '';
		field = editor._field(editor.mainDivVisibleName);
		mainDiv = document.getElementById(editor.mainDivId);
		if (field && mainDiv) field.value = mainDiv.style.display != 'none';
		if (submitButton) {
			if (editor._causesValidation && typeof Page_ClientValidate == 'function' && !Page_ClientValidate(editor._validationGroup)) return false;
			editor._post(editor.content_submitted_name);
		}
		return true;
	};

	HTMLEditor.prototype._post = function (fieldName) {
		var editors = HTMLEditor._all;
		var id;
		for (id in editors) {
			if (editors[id] != this && editors[id].__submit) editors[id].__submit(false, true);
		}
		this._field(fieldName).value = 1;
		this.openWait();
		this._form().submit();
	};

	HTMLEditor.prototype.__cancel = function () {
		var editor = this;
		if (editor.ClientCancel && editor.ClientCancel(editor) === false) return;
		if (editor._mode == 'text') {
			editor._textArea.value = editor._org;
		} else {
			editor._undoSave();
			editor._setBody(editor._org);
			editor._upd();
		}
		if (editor.content_canceled_event) {
			editor.__submit(false, true);
			editor._post(editor.content_canceled_name);
		}
	};

	// The selected text as one range a block: each run of selected text within one block (the nearest ancestor that is
	// not inline) gives a range, raised to whole elements where it starts or ends at their sides.
	HTMLEditor.prototype._blockParts = function (range) {
		var doc = this.getDocument();
		var walker = doc.createTreeWalker(range.commonAncestorContainer, 4, null, false);
		var parts = [];
		var node, block, lastBlock, part, i;
		for (node = walker.currentNode.nodeType == 3 ? walker.currentNode : walker.nextNode(); node; node = walker.nextNode()) {
			if (!range.intersectsNode(node)) continue;
			block = this._block(node);
			if (block != lastBlock) {
				part = doc.createRange();
				part.setStart(node, node == range.startContainer ? range.startOffset : 0);
				part.block = block;
				parts.push(part);
				lastBlock = block;
			}
			part.setEnd(node, node == range.endContainer ? range.endOffset : node.length);
		}
		for (i = parts.length - 1; i >= 0; i--) {
			raiseBoundaries(parts[i], parts[i].block);
			if (parts[i].collapsed) parts.splice(i, 1);
		}
		return parts;
	};

	// The blocks that hold the selected text, or the block at the caret.
	HTMLEditor.prototype._selectedBlocks = function () {
		var range = this.getRange();
		var parts = range ? this._blockParts(range) : [];
		var blocks = [];
		var i;
		for (i = 0; i < parts.length; i++) {
			if (blocks.indexOf(parts[i].block) < 0) blocks.push(parts[i].block);
		}
		return blocks.length ? blocks : [this._block()];
	};

	// Puts the selected part of each block into a copy of wrapper, inside that block, and selects them.
	HTMLEditor.prototype._wrap = function (wrapper, range) {
		var parts = this._blockParts(range);
		var first, holder, i;
		for (i = 0; i < parts.length; i++) {
			holder = first ? wrapper.cloneNode(false) : wrapper;
			holder.appendChild(parts[i].extractContents());
			parts[i].insertNode(holder);
			first = first || holder;
		}
		if (!first) return;
		range.setStart(first, 0);
		range.setEnd(holder, holder.childNodes.length);
		this._select(range);
	};

	HTMLEditor.prototype.getClassName = function () {
		var element = this._mode == 'html' && HTMLEditor.getSelParent(this);
		return element && element.tagName != 'BODY' && element.className || '';
	};

	HTMLEditor.prototype.setClassName = function (className) {
		var editor = this;
		var range, element, span;
		if (editor._mode != 'html' || editor.isPopup()) return false;
		editor.focusEditor();
		range = editor.getRange();
		element = editor.getSelectedElement();
		if (!range || !element) return false;
		editor._undoSave();
		if (!range.collapsed && className && range.toString() != element.textContent) {
			span = editor.getDocument().createElement('span');
			span.className = className;
			editor._wrap(span, range);
		} else if (element.tagName == 'BODY') {
			return false;
		} else if (className) {
			element.className = className;
		} else {
			element.removeAttribute('class');
		}
		editor._upd();
		return true;
	};

	HTMLEditor.prototype.RemoveContextMenuItem = function (name) {
		var menu = this._ContextMenu;
		var i;
		for (i = menu.length - 1; i >= 0; i--) {
			if (menu[i][7] == name) menu.splice(i, 1);
		}
	};

	HTMLEditor.prototype._context_menu_loc = function (titles) {
		var menu = this._ContextMenu;
		var i, j;
		for (i = 0; i < titles.length; i++) {
			for (j = 0; j < menu.length; j++) {
				if (menu[j][7] == titles[i][0]) menu[j][2] = titles[i][1];
			}
		}
	};

	// Shows the entries whose tag is the target's or an ancestor's (or '*'), enabled and passing their check, at the
	// given point of the iframe; false when there is none.
	HTMLEditor.prototype._showMenu = function (target, x, y) {
		var editor = this;
		var entries = editor._ContextMenu;
		var shown = 0;
		var menu, frameBox, element, i;
		editor._hideMenu();
		if (editor._mode != 'html' || editor.isPopup() || !target) return false;
		if (target.nodeType != 1) target = target.parentNode;
		frameBox = editor._iframe.getBoundingClientRect();
		menu = editor._menu = document.createElement('div');
		menu.style.cssText = 'position:absolute;z-index:10000;background:#fff;border:1px solid #888;padding:2px 0;font:12px tahoma,arial;box-shadow:2px 2px 4px #aaa;left:' +
			(frameBox.left + x + window.pageXOffset) + 'px;top:' + (frameBox.top + y + window.pageYOffset) + 'px';
		for (i = 0; i < entries.length; i++) {
			element = target;
			while (element && element.nodeType == 1 && entries[i][0] != '*' && element.tagName != entries[i][0]) {
				element = element.parentNode;
			}
			if (element && element.nodeType == 1 && entries[i][4] && (!entries[i][5] || entries[i][5](editor, element))) {
				editor._item(menu, entries[i], element, shown > 0 && entries[i][3]);
				shown++;
			}
		}
		if (shown) document.body.appendChild(menu);
		else editor._menu = null;
		return shown > 0;
	};

	HTMLEditor.prototype._item = function (menu, entry, element, separatorBefore) {
		var editor = this;
		var item = document.createElement('div');
		item.style.cssText = 'padding:2px 16px;cursor:pointer;white-space:nowrap' + (separatorBefore ? ';border-top:1px solid #ccc' : '');
		item.textContent = entry[2];
		item.onmouseover = function () {
			item.style.background = '#c9dcf2';
		};
		item.onmouseout = function () {
			item.style.background = '';
		};
		item.onmousedown = function (event) {
			stopEvent(event);
			editor._hideMenu();
			editor.focusEditor();
			entry[1](editor, element);
			editor._upd();
		};
		menu.appendChild(item);
	};

	HTMLEditor.prototype._hideMenu = function () {
		var menu = this._menu;
		if (menu && menu.parentNode) menu.parentNode.removeChild(menu);
		this._menu = null;
	};

	HTMLEditor.prototype.contextMenu = function () {
		var range = this.getRange();
		var box = range && range.getBoundingClientRect();
		if (box) this._showMenu(this.getSelectedElement(), box.left, box.bottom);
	};

	HTMLEditor.prototype._queryValue = function (command) {
		try {
			return this._mode == 'html' ? this.getDocument().queryCommandValue(command) : '';
		} catch (e) {
			return '';
		}
	};

	HTMLEditor.prototype.foreColorValue = function () {
		return this._queryValue('foreColor');
	};

	HTMLEditor.prototype.backColorValue = function () {
		var value = this._queryValue('backColor');
		return /^rgba\(.*,\s*0\)$/.test(value) ? 'transparent' : value;
	};

	HTMLEditor.prototype.fontName = function (select, event) {
		this._font(select, event, 'fontFamily');
	};

	HTMLEditor.prototype.fontSize = function (select, event) {
		this._font(select, event, 'fontSize');
	};

	HTMLEditor.prototype._font = function (select, event, property) {
		if (event && event.type == 'click' && !HTMLEditor.is_Safari) return;
		this.focusEditor();
		if (select.value) this._styleSel(property, select.value);
	};

	// Sets a style property on the selection through spans; at a caret, on a span holding a zero-width space that
	// takes the typing and that _html leaves out.
	HTMLEditor.prototype._styleSel = function (property, value) {
		var editor = this;
		var doc = editor.getDocument();
		var range = editor.getRange();
		var spans = [];
		var fonts, font, span, i;
		if (editor._mode != 'html' || !range) return;
		editor._undoSave();
		if (range.collapsed) {
			span = doc.createElement('span');
			span.style[property] = value;
			span.appendChild(doc.createTextNode('\u200b'));
			range.insertNode(span);
			range.setStart(span.firstChild, 1);
			range.collapse(true);
			editor._select(range);
		} else {
			doc.execCommand('styleWithCSS', false, false);
			doc.execCommand('fontSize', false, 7);
			fonts = doc.body.querySelectorAll('font[size="7"]');
			for (i = 0; i < fonts.length; i++) {
				font = fonts[i];
				span = doc.createElement('span');
				span.style[property] = value;
				while (font.firstChild) {
					span.appendChild(font.firstChild);
				}
				font.parentNode.replaceChild(span, font);
				spans.push(span);
			}
			if (spans.length) {
				range = doc.createRange();
				range.setStartBefore(spans[0]);
				range.setEndAfter(spans[spans.length - 1]);
				editor._select(range);
			}
		}
		editor._upd();
	};

	HTMLEditor.prototype.fontNameState = function (buttonId) {
		return this._fontState(buttonId, 'fontFamily');
	};

	HTMLEditor.prototype.fontSizeState = function (buttonId) {
		return this._fontState(buttonId, 'fontSize');
	};

	// With no button id, the computed font property at the selection; with one, selects the option of that
	// button's select that matches it (the first, "not set", when FontNotSet and no element sets the property).
	HTMLEditor.prototype._fontState = function (buttonId, property) {
		var editor = this;
		var element = editor._iframe && HTMLEditor.getSelParent(editor);
		var body, value, setter, select, i;
		function pixels(size) {
			return parseFloat(size) * (/pt$/.test(size) ? 4 / 3 : 1);
		}
		function firstFamily(family) {
			return (family || '').split(',')[0].replace(/["'\s]/g, '').toLowerCase();
		}
		function matches(optionValue) {
			if (property == 'fontSize') return Math.abs(pixels(optionValue) - pixels(value)) < 0.5;
			return firstFamily(optionValue) == firstFamily(value);
		}
		if (!element) return '';
		body = element.ownerDocument.body;
		value = editor._iframe.contentWindow.getComputedStyle(element, null)[property];
		if (!buttonId) return value;
		select = document.getElementById(buttonId).getElementsByTagName('select')[0];
		setter = element;
		while (setter && setter != body && !setter.style[property] && !(setter.tagName == 'FONT' && setter.getAttribute(property == 'fontSize' ? 'size' : 'face'))) {
			setter = setter.parentNode;
		}
		i = select.options.length - 1;
		while (i > 0 && !matches(select.options[i].value)) {
			i--;
		}
		select.selectedIndex = editor._FontNotSet && (!setter || setter == body) ? 0 : i;
	};

	// Removes a colour (style property, or the attribute of a font element) from the element at the caret, or from
	// the selection: the browser's command marks it with a colour of its own, whose elements are then cleared.
	HTMLEditor.prototype._clearColor = function (property, command) {
		var editor = this;
		var doc = editor.getDocument();
		var range = editor.getRange();
		var attribute = property == 'color' ? 'color' : 'bgcolor';
		var marker = 'rgb(1, 2, 3)';
		var marked = [];
		var elements, element, i, j;
		function clear(element) {
			element.style[property] = '';
			element.removeAttribute(attribute);
			if (!element.getAttribute('style')) element.removeAttribute('style');
			if (/^(SPAN|FONT)$/.test(element.tagName) && !element.attributes.length) editor._unwrap(element);
		}
		if (editor._mode != 'html' || !range) return;
		editor._undoSave();
		if (range.collapsed) {
			for (element = HTMLEditor.getSelParent(editor); element && element.tagName != 'BODY'; element = element.parentNode) {
				if (element.style[property] || element.getAttribute(attribute)) {
					clear(element);
					break;
				}
			}
		} else {
			doc.execCommand('styleWithCSS', false, true);
			doc.execCommand(command, false, marker);
			doc.execCommand('styleWithCSS', false, false);
			elements = doc.body.getElementsByTagName('*');
			for (i = 0; i < elements.length; i++) {
				if (elements[i].style[property] == marker) marked.push(elements[i]);
			}
			for (i = 0; i < marked.length; i++) {
				elements = marked[i].getElementsByTagName('*');
				for (j = elements.length - 1; j >= 0; j--) {
					clear(elements[j]);
				}
				clear(marked[i]);
			}
		}
		editor._upd();
	};

	HTMLEditor.prototype.foreColorClear = function () {
		this._clearColor('color', 'foreColor');
	};

	HTMLEditor.prototype.backColorClear = function () {
		this._clearColor('backgroundColor', 'hiliteColor');
	};

	// Calls handler(element, range) for each element that the selection touches.
	HTMLEditor.prototype._each = function (handler) {
		var range = this.getRange();
		var touched = [];
		var elements, i;
		if (!range) return;
		elements = this.getDocument().body.getElementsByTagName('*');
		for (i = 0; i < elements.length; i++) {
			if (range.intersectsNode(elements[i])) touched.push(elements[i]);
		}
		for (i = 0; i < touched.length; i++) {
			handler(touched[i], range);
		}
	};

	// The nearest ancestor of node (by default the selection's element) that is not inline, or the body.
	HTMLEditor.prototype._block = function (node) {
		var element = node ? (node.nodeType == 1 ? node : node.parentNode) : HTMLEditor.getSelParent(this);
		var frameWindow = this._iframe.contentWindow;
		while (element && element.tagName != 'BODY' && frameWindow.getComputedStyle(element, null).display == 'inline') {
			element = element.parentNode;
		}
		return element;
	};

	HTMLEditor.prototype.clearStyles = function () {
		var editor = this;
		if (editor._mode != 'html') return;
		editor._loadModule('_clearStyles', function (text) {
			if (text) new Function('E', text.replace(/<\/?script[^>]*>/gi, ''))(editor);
		});
	};

	// Each selected block becomes a paragraph of its own (the browser's command joins several into one); the new
	// paragraphs are selected.
	HTMLEditor.prototype.paragraph = function () {
		var editor = this;
		var doc = editor.getDocument();
		var blocks, range, start, i;
		if (editor._mode != 'html') return;
		blocks = editor._selectedBlocks();
		if (blocks.length < 2) return editor._exec('formatBlock', '<p>');
		editor.focusEditor();
		editor._undoSave();
		for (i = 0; i < blocks.length; i++) {
			range = doc.createRange();
			range.selectNodeContents(blocks[i]);
			editor._select(range);
			doc.execCommand('formatBlock', false, '<p>');
			range = editor.getRange();
			start = start || [range.startContainer, range.startOffset];
		}
		range.setStart(start[0], start[1]);
		editor._select(range);
		editor._upd();
	};

	// A list command leaves the list inside the paragraph it was made in: the paragraph is split around it.
	HTMLEditor.prototype._list = function (command) {
		var editor = this;
		var doc = editor.getDocument();
		var range, boundaries, lists, list, paragraph, rest, i;
		editor._exec(command);
		range = editor.getRange();
		boundaries = range && [range.startContainer, range.startOffset, range.endContainer, range.endOffset];
		lists = doc.querySelectorAll('p>ul,p>ol');
		for (i = 0; i < lists.length; i++) {
			list = lists[i];
			paragraph = list.parentNode;
			rest = paragraph.cloneNode(false);
			while (list.nextSibling) {
				rest.appendChild(list.nextSibling);
			}
			paragraph.parentNode.insertBefore(rest, paragraph.nextSibling);
			paragraph.parentNode.insertBefore(list, rest);
			if (!paragraph.firstChild) paragraph.parentNode.removeChild(paragraph);
			if (!rest.firstChild) rest.parentNode.removeChild(rest);
		}
		if (boundaries && lists.length) {
			range = doc.createRange();
			range.setStart(boundaries[0], boundaries[1]);
			range.setEnd(boundaries[2], boundaries[3]);
			editor._select(range);
		}
	};

	HTMLEditor.prototype.orderedList = function () {
		this._list('insertOrderedList');
	};

	HTMLEditor.prototype.bulletedList = function () {
		this._list('insertUnorderedList');
	};

	HTMLEditor.prototype.removeAlignment = function () {
		if (this._mode != 'html') return;
		this._undoSave();
		this._each(function (element) {
			element.style.textAlign = '';
			element.removeAttribute('align');
			if (!element.getAttribute('style')) element.removeAttribute('style');
		});
		this._upd();
	};

	// Sets the direction of each selected block; text right in the body is made a paragraph first.
	HTMLEditor.prototype._dir = function (direction) {
		var editor = this;
		var blocks, i;
		if (editor._mode != 'html') return;
		editor._undoSave();
		blocks = editor._selectedBlocks();
		if (blocks.length == 1 && (!blocks[0] || blocks[0].tagName == 'BODY')) {
			editor.getDocument().execCommand('formatBlock', false, '<p>');
			blocks = [editor._block()];
		}
		for (i = 0; i < blocks.length; i++) {
			if (blocks[i]) blocks[i].dir = direction;
		}
		editor._upd();
	};

	HTMLEditor.prototype.ltr = function () {
		this._dir('ltr');
	};

	HTMLEditor.prototype.rtl = function () {
		this._dir('rtl');
	};

	HTMLEditor.prototype.ltrState = function () {
		return this._dirState() == 'ltr';
	};

	HTMLEditor.prototype.rtlState = function () {
		return this._dirState() == 'rtl';
	};

	HTMLEditor.prototype._dirState = function () {
		var block = this._mode == 'html' && this._block();
		return block ? this._iframe.contentWindow.getComputedStyle(block, null).direction : '';
	};

	HTMLEditor.prototype._clip = function (command) {
		var done;
		try {
			done = this.getDocument().execCommand(command, false, null);
		} catch (e) {
		}
		if (!done) this._alert(command + 'NotAllowed');
		this._upd();
	};

	HTMLEditor.prototype.cut = function () {
		this._undoSave();
		this._clip('cut');
	};

	HTMLEditor.prototype.copy = function () {
		this._clip('copy');
	};

	HTMLEditor.prototype.paste = function () {
		if (this._NoPaste) return;
		this._undoSave();
		this._clip('paste');
	};

	HTMLEditor.prototype.pasteWord = function () {
		this._wordPaste = !this._NoPaste;
		this.paste();
	};

	// Wraps the selection in a span that is not editable, or makes the not-editable element at the selection
	// editable again.
	HTMLEditor.prototype.makeNotEditable = function () {
		var editor = this;
		var range = editor.getRange();
		var element, span;
		if (editor._mode != 'html' || !range) return;
		for (element = editor.getSelectedElement(); element && element.nodeType == 1; element = element.parentNode) {
			if (element.getAttribute('contenteditable') == 'false') {
				editor._undoSave();
				element.removeAttribute('contenteditable');
				if (!element.attributes.length) editor._unwrap(element);
				return editor._upd();
			}
		}
		if (range.collapsed) return editor._alert('selectText');
		editor._undoSave();
		span = editor.getDocument().createElement('span');
		span.contentEditable = false;
		editor._wrap(span, range);
		editor._upd();
	};

	// Changes the case of the selected text and keeps it selected, also where the change makes it longer.
	HTMLEditor.prototype._case = function (upper) {
		var editor = this;
		var range = editor.getRange();
		var walker, node, start, end, text, changed, startContainer, startOffset, endContainer, endOffset;
		if (editor._mode != 'html' || !range) return;
		if (range.collapsed) return editor._alert('selectText');
		editor._undoSave();
		startContainer = range.startContainer;
		startOffset = range.startOffset;
		endContainer = range.endContainer;
		endOffset = range.endOffset;
		walker = editor.getDocument().createTreeWalker(range.commonAncestorContainer, 4, null, false);
		for (node = walker.currentNode.nodeType == 3 ? walker.currentNode : walker.nextNode(); node; node = walker.nextNode()) {
			if (!range.intersectsNode(node)) continue;
			start = node == startContainer ? startOffset : 0;
			end = node == endContainer ? endOffset : node.length;
			text = node.data.substring(start, end);
			changed = upper ? text.toUpperCase() : text.toLowerCase();
			node.data = node.data.substring(0, start) + changed + node.data.substring(end);
			if (node == endContainer) endOffset += changed.length - text.length;
		}
		range = editor.getDocument().createRange();
		range.setStart(startContainer, startOffset);
		range.setEnd(endContainer, endOffset);
		editor._select(range);
		editor._upd();
	};

	HTMLEditor.prototype.toLowerCase = function () {
		this._case(false);
	};

	HTMLEditor.prototype.toUpperCase = function () {
		this._case(true);
	};

	// Keeps the format at the selection: the toggles that are on, and the colours, font and size that differ from
	// the body's.
	HTMLEditor.prototype.getFormat = function () {
		var editor = this;
		var format = {};
		var bodyStyle, i;
		function unlessBody(value, bodyValue) {
			return value == bodyValue ? '' : value;
		}
		if (editor._mode != 'html') return;
		for (i = 0; i < formatCommands.length; i++) {
			format[formatCommands[i]] = editor.getDocument().queryCommandState(formatCommands[i]);
		}
		bodyStyle = editor._iframe.contentWindow.getComputedStyle(editor.getDocument().body, null);
		format.color = unlessBody(editor.foreColorValue(), bodyStyle.color);
		format.backColor = unlessBody(editor.backColorValue(), bodyStyle.backgroundColor);
		format.fontName = unlessBody(editor.fontNameState(), bodyStyle.fontFamily);
		format.fontSize = unlessBody(editor.fontSizeState(), bodyStyle.fontSize);
		editor._format = format;
	};

	HTMLEditor.prototype.applyFormat = function () {
		var editor = this;
		var format = editor._format;
		var doc = editor.getDocument();
		var range = editor.getRange();
		var i;
		if (editor._mode != 'html') return;
		if (!format) return editor._alert('noFormatCopied');
		if (!range || range.collapsed) return editor._alert('selectText');
		editor._undoSave();
		doc.execCommand('removeFormat', false, null);
		for (i = 0; i < formatCommands.length; i++) {
			if (format[formatCommands[i]]) doc.execCommand(formatCommands[i], false, null);
		}
		doc.execCommand('styleWithCSS', false, true);
		if (format.color) doc.execCommand('foreColor', false, format.color);
		if (format.fontName) doc.execCommand('fontName', false, format.fontName);
		if (format.backColor && format.backColor != 'transparent') doc.execCommand('hiliteColor', false, format.backColor);
		doc.execCommand('styleWithCSS', false, false);
		if (format.fontSize) editor._styleSel('fontSize', format.fontSize);
		editor._upd();
	};

	HTMLEditor.prototype.selectNone = function () {
		var selection = this.getDocument().getSelection();
		if (selection.rangeCount) selection.collapseToEnd();
		this._upd();
	};

	HTMLEditor.prototype.print = function () {
		this._iframe.contentWindow.print();
	};

	HTMLEditor.prototype.preview = function () {
		var previewWindow = window.open('', '_blank');
		var doc, designStyles, i;
		if (!previewWindow) return;
		doc = previewWindow.document;
		doc.open();
		doc.write(this.getDocument().documentElement.outerHTML);
		doc.close();
		designStyles = doc.querySelectorAll('[data-he=d]');
		for (i = 0; i < designStyles.length; i++) {
			designStyles[i].parentNode.removeChild(designStyles[i]);
		}
	};

	HTMLEditor.prototype._height = function (change) {
		var editor = this;
		var textArea = editor._textArea;
		var height = parseInt(textArea.style.height || textArea.offsetHeight, 10) + change;
		var quickFormat = editor.ShowQuickFormatDivId && document.getElementById(editor.ShowQuickFormatDivId);
		var styles = quickFormat && quickFormat.childNodes[1];
		if (height < 60) return editor._alert('heightLimit');
		textArea.style.height = editor._iframe.style.height = height + 'px';
		if (styles) styles.style.height = parseInt(styles.style.height || styles.offsetHeight, 10) + change + 'px';
	};

	HTMLEditor.prototype.increaseHeight = function () {
		this._height(50);
	};

	HTMLEditor.prototype.decreaseHeight = function () {
		this._height(-50);
	};
})();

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
		editor._unwrap(link);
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
