// Dialogs: insert/edit through the popup pages and modules, spell check, a site's own popup page (testPopupPath).
const { describe, it, before, after } = require('node:test');
const assert = require('assert');
const fs = require('fs');
const os = require('os');
const path = require('path');
const { start, root } = require('./site');

const PAGE = '<%@ Page Language="C#" %><%@ Register TagPrefix="ed" Namespace="DrameTec.Editor" Assembly="DrameTec.Editor" %>' +
  '<form runat="server"><ed:Editor ID="editor" runat="server" ScriptFolder="alt"><EnabledUrlProperties Target="false" /></ed:Editor></form>';

describe('dialogs', () => {
  let site, page;
  const dir = fs.mkdtempSync(path.join(os.tmpdir(), 'dlg-'));
  before(async () => {
    const tablePage = fs.readFileSync(path.join(root, 'src/Resources/html/__table.html'), 'utf8');
    fs.cpSync(path.join(root, 'web'), dir, { recursive: true });
    fs.mkdirSync(path.join(dir, 'alt'));
    fs.writeFileSync(path.join(dir, 'alt/__table.aspx'), '<%@ Page Language="C#" %>' + tablePage.replace('<table>', '<p id="mine">site page</p><table>'));
    fs.writeFileSync(path.join(dir, 'T.aspx'), PAGE);
    site = await start(8202, dir);
    page = await site.browser.newPage();
  });
  after(async () => { await site.stop(); fs.rmSync(dir, { recursive: true }); });

  const dialog = () => page.frameLocator('body>div[style*="z-index"] iframe').last();
  const html = () => page.evaluate(() => obj_editor.getDocument().body.innerHTML);
  const nextAlert = () => page.waitForEvent('dialog').then(box => (box.dismiss(), box.message()));
  const selectBold = () => page.evaluate(() => {
    const range = obj_editor.getDocument().createRange();
    range.selectNodeContents(obj_editor.getDocument().querySelector('b'));
    obj_editor._select(range);
  });
  const caretAtEndOfParagraph = () => page.evaluate(() => {
    const text = obj_editor.getDocument().querySelector('p').lastChild, range = text.ownerDocument.createRange();
    range.setStart(text, text.length);
    obj_editor._select(range);
  });
  async function open(file) {
    await page.goto(site.url + file);
    await page.waitForFunction(() => window.obj_editor && obj_editor.isActivated);
  }
  async function runDialog(title, fields, pick) {
    await page.click(`[title="${title}"]`);
    for (const id in fields) await dialog().locator('#' + id).fill(fields[id]);
    if (pick) await dialog().locator(pick).click();
    await dialog().locator('#ok').click();
  }
  async function rightClickFirstCell() {
    const point = await page.evaluate(() => {
      const frame = obj_editor._iframe.getBoundingClientRect(), cell = obj_editor.getDocument().querySelector('td').getBoundingClientRect();
      return [frame.left + cell.left + 4, frame.top + cell.top + 4];
    });
    await page.mouse.click(point[0], point[1], { button: 'right' });
  }

  it('inserts a link, a 2x3 table (then edits a cell), an image, a character, an icon and plain text; disabled fields are not offered', async () => {
    await open('Default.aspx');
    await selectBold();
    await runDialog('Create Link', { url: 'example.com', tooltip: 'Ex' });
    await caretAtEndOfParagraph();
    await runDialog('Insert a Table', { rows: '2', cols: '3' });
    await rightClickFirstCell();
    await page.click('text=Cell Properties');
    await dialog().locator('#width').fill('50');
    await dialog().locator('#ok').click();
    await runDialog('Insert Image', { src: '/i.gif', alt: 'pic' });
    await runDialog('Insert a special character', {}, '#chars span >> nth=8');
    await runDialog('Insert Icon', {}, '#icons span >> nth=0');
    await caretAtEndOfParagraph();
    await runDialog('Paste Plain Text', { text: 'one\ntwo' });
    const content = await html();
    assert.match(content, /<a href="http:\/\/example\.com" title="Ex">world<\/a><\/b>!one<br>two<\/p><table/);
    assert.doesNotMatch(content, /<p><\/p>/);
    assert.deepEqual(await page.evaluate(() => {
      const table = obj_editor.getDocument().querySelector('table');
      return [table.rows.length, table.rows[1].cells.length, table.rows[0].cells[0].style.width];
    }), [2, 3, '50px']);
    assert.match(content, /<img src="\/i\.gif" alt="pic">©<img src="\/ed_icons\/\w+\/\w+\.gif">/);
    await open('T.aspx');
    await page.click('[title="Create Link"]');
    await dialog().locator('#url').waitFor();
    assert.equal(await dialog().locator('#target').isVisible(), false);
  });

  it('spell check: suggestions, Change fixes a word, Add to dictionary makes the next check pass', async () => {
    await open('Default.aspx');
    await page.evaluate(() => { obj_editor.getDocument().body.innerHTML = '<p>Ths is a tst</p>'; });
    await page.click('[title="Spell checker"]');
    await dialog().locator('#bad', { hasText: 'Ths' }).waitFor();
    assert.ok((await dialog().locator('#sugg option').allTextContents()).some(text => /^this /i.test(text)));
    await dialog().locator('#sugg').selectOption('This');
    await dialog().locator('#change').click();
    await dialog().locator('#bad', { hasText: 'tst' }).waitFor();
    let message = nextAlert();
    await dialog().locator('#add').click();
    assert.equal(await message, 'The spell check is complete.');
    await dialog().locator('#cancel').click();
    assert.match(await html(), /<p>This is a tst<\/p>/);
    message = nextAlert();
    await page.click('[title="Spell checker"]');
    assert.equal(await message, 'No misspelt words were found.');
  });

  it("takes a site's <ScriptFolder>/__table.aspx for the embedded table page", async () => {
    await open('T.aspx');
    await page.click('[title="Insert a Table"]');
    assert.equal(await dialog().locator('#mine').textContent(), 'site page');
    await dialog().locator('#rows').fill('1');
    await dialog().locator('#cols').fill('1');
    await dialog().locator('#ok').click();
    assert.match(await html(), /<table[^>]*><tbody><tr><td>&nbsp;<\/td><\/tr><\/tbody><\/table>/);
  });
});
